// Stand-in for Spine's Skeleton, Bone and BoneData: just the bone transform values the
// timelines in src/Spine read and write (setup values on BoneData, current values on Bone).

namespace Spine
{
    public class BoneData
    {
        public string name;
        public float x, y;
        public float scaleX = 1, scaleY = 1;
        public float shearX, shearY;

        public BoneData(string name)
        {
            this.name = name;
        }
    }

    public class Bone
    {
        public BoneData data;
        public float x, y, scaleX, scaleY, shearX, shearY;

        // A new bone starts at its data's setup values.
        public Bone(BoneData data)
        {
            this.data = data;
            x = data.x;
            y = data.y;
            scaleX = data.scaleX;
            scaleY = data.scaleY;
            shearX = data.shearX;
            shearY = data.shearY;
        }
    }

    public class Skeleton
    {
        public ExposedList<Bone> bones = new ExposedList<Bone>();

        // One bone per data, in order (a timeline's boneIndex is the index here).
        public Skeleton(params BoneData[] boneDatas)
        {
            foreach (BoneData data in boneDatas)
                bones.Add(new Bone(data));
        }
    }
}
