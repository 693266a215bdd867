// Stand-in for Spine's TranslateTimeline, the base of ScaleTimeline and ShearTimeline in src/Spine:
// keys of (time, x, y) for one bone, linear between keys (no curves are set by any caller).
using System;

namespace Spine
{
    public class TranslateTimeline
    {
        // Layout of frames: [time, x, y] per key. The PREV_ offsets, added to the index of a key,
        // reach the key before it (added to frames.Length they reach the last key).
        public const int FRAMES = 3;
        public const int PREV_FRAME_TIME = -3, PREV_FRAME_X = -2, PREV_FRAME_Y = -1;
        public const int FRAME_X = 1, FRAME_Y = 2;

        public int boneIndex;
        public float[] frames;

        public TranslateTimeline(int frameCount)
        {
            if (frameCount <= 0) throw new ArgumentOutOfRangeException("frameCount", "A timeline needs at least one key.");
            frames = new float[frameCount * FRAMES];
        }

        public int FrameCount { get { return frames.Length / FRAMES; } }

        // Sets key frameIndex (0-based; keys must be set in ascending time).
        public void SetFrame(int frameIndex, float time, float x, float y)
        {
            frameIndex *= FRAMES;
            frames[frameIndex] = time;
            frames[frameIndex + FRAME_X] = x;
            frames[frameIndex + FRAME_Y] = y;
        }

        // Eased progress from key frameIndex to the next one; every segment is linear here.
        public float GetCurvePercent(int frameIndex, float percent)
        {
            if (percent < 0) return 0;
            if (percent > 1) return 1;
            return percent;
        }

        // Moves the bone to its setup position plus the keyed offset, mixed in by alpha.
        // Before the first key the bone is left as it is; after the last key it holds that key.
        public virtual void Apply(Skeleton skeleton, float lastTime, float time, ExposedList<Event> firedEvents, float alpha)
        {
            float[] frames = this.frames;
            if (time < frames[0]) return;

            Bone bone = skeleton.bones.Items[boneIndex];
            float x, y;
            if (time >= frames[frames.Length - FRAMES])
            {
                x = frames[frames.Length + PREV_FRAME_X];
                y = frames[frames.Length + PREV_FRAME_Y];
            }
            else
            {
                int frameIndex = Animation.binarySearch(frames, time, FRAMES);
                float prevX = frames[frameIndex + PREV_FRAME_X];
                float prevY = frames[frameIndex + PREV_FRAME_Y];
                float frameTime = frames[frameIndex];
                float percent = GetCurvePercent(frameIndex / FRAMES - 1,
                    1 - (time - frameTime) / (frames[frameIndex + PREV_FRAME_TIME] - frameTime));
                x = prevX + (frames[frameIndex + FRAME_X] - prevX) * percent;
                y = prevY + (frames[frameIndex + FRAME_Y] - prevY) * percent;
            }
            bone.x += (bone.data.x + x - bone.x) * alpha;
            bone.y += (bone.data.y + y - bone.y) * alpha;
        }
    }
}
