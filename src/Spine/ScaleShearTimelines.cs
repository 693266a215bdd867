/*
 * Bone timelines that reuse the translate timeline's frame storage, groups of FRAMES floats each
 * beginning with a time, but write scale or shear instead of position. Apply does nothing before
 * the first key and holds the last key's values past the end. Otherwise it binary-searches the
 * frame, eases the fraction between the two neighbouring keys through the curve, and blends the
 * result toward the bone by alpha. Scale keys multiply the bone's setup scale, while shear keys
 * are added to its setup shear.
 */
using TrackList = Spine.ExposedList<Spine.TrackEntry>;

namespace Spine {
	public class ScaleTimeline : TranslateTimeline {
		public ScaleTimeline (int frameCount)
			:base(frameCount) {
		}

		public override void Apply (Skeleton skeleton, float lastTime, float time,
			ExposedList<Event> firedEvents, float alpha) {
			float[] frames = this.frames;
			if (time < frames[0]) return; // Time is before first frame.

			Bone bone = skeleton.bones.Items[boneIndex];

			if (time >= frames[frames.Length - FRAMES]) { // Time is after last frame.
				// Past the end, the last key is read relative to the array's end. Alpha 1 sets the
				// scale outright, and alpha 0.5 moves it halfway from the current scale.
				bone.scaleX += (bone.data.scaleX * frames[frames.Length + PREV_FRAME_X] - bone.scaleX) * alpha;
				bone.scaleY += (bone.data.scaleY * frames[frames.Length + PREV_FRAME_Y] - bone.scaleY) * alpha;
				return;
			}

			// Interpolate between the previous frame and the current frame.
			int frameIndex = Animation.binarySearch(frames, time, FRAMES);
			float prevFrameX = frames[frameIndex + PREV_FRAME_X];
			float prevFrameY = frames[frameIndex + PREV_FRAME_Y];
			float frameTime = frames[frameIndex];
			// The fraction is 1 - (time - frameTime) / (prevTime - frameTime), which measures how
			// far time has moved from the previous key. For keys at 1 and 2 with time 1.25, it is
			// 0.25. frameIndex / FRAMES - 1 selects the previous key's curve.
			float percent = GetCurvePercent(frameIndex / FRAMES - 1, 1 - (time - frameTime) / (frames[frameIndex + PREV_FRAME_TIME] - frameTime));

			// With setup scaleX 2, keys 1 and 3, and percent 0.25, the interpolated multiplier is
			// 1.5, so the target scale is 3.
			bone.scaleX += (bone.data.scaleX * (prevFrameX + (frames[frameIndex + FRAME_X] - prevFrameX) * percent) - bone.scaleX) * alpha;
			bone.scaleY += (bone.data.scaleY * (prevFrameY + (frames[frameIndex + FRAME_Y] - prevFrameY) * percent) - bone.scaleY) * alpha;
		}
	}

	public class ShearTimeline : TranslateTimeline {
		public ShearTimeline (int frameCount)
			:base(frameCount) {
		}

		public override void Apply (Skeleton skeleton, float lastTime, float time,
			ExposedList<Event> firedEvents, float alpha) {
			
			float[] frames = this.frames;
			if (time < frames[0]) return; // Time is before first frame.

			Bone bone = skeleton.bones.Items[boneIndex];

			if (time >= frames[frames.Length - FRAMES]) { // Time is after last frame.
				// Unlike scale, the key is an offset added to the setup shear, so setup 10 with
				// key 5 targets 15.
				bone.shearX += (bone.data.shearX + frames[frames.Length + PREV_FRAME_X] - bone.shearX) * alpha;
				bone.shearY += (bone.data.shearY + frames[frames.Length + PREV_FRAME_Y] - bone.shearY) * alpha;
				return;
			}

			// Interpolate between the previous frame and the current frame.
			int frameIndex = Animation.binarySearch(frames, time, FRAMES);
			float prevFrameX = frames[frameIndex + PREV_FRAME_X];
			float prevFrameY = frames[frameIndex + PREV_FRAME_Y];
			float frameTime = frames[frameIndex];
			float percent = GetCurvePercent(frameIndex / FRAMES - 1, 1 - (time - frameTime) / (frames[frameIndex + PREV_FRAME_TIME] - frameTime));

			bone.shearX += (bone.data.shearX + (prevFrameX + (frames[frameIndex + FRAME_X] - prevFrameX) * percent) - bone.shearX) * alpha;
			bone.shearY += (bone.data.shearY + (prevFrameY + (frames[frameIndex + FRAME_Y] - prevFrameY) * percent) - bone.shearY) * alpha;
		}
	}
}
