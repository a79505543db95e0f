using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One clip of an animation set, with the speed it plays at (0 holds it so a game can scrub it).
/// </summary>
[System.Serializable]
public class AnimationInstance {
	public string animName;
	public float speed = 1f;

	public AnimationInstance(string _animName) {
		animName = _animName;
	}
}

/// <summary>
/// A named list of clips played one after the other.
/// </summary>
[System.Serializable]
public class AnimationSet {
	public string name;
	public AnimationInstance[] animations;
}

/// <summary>
/// Plays queued animation sets on the Animation of this object, one clip after the other. When the
/// queue runs dry the last clip starts over, so e.g. "idle" loops; a clip already playing goes on
/// from its current time. A set name that matches no set but a clip of the Animation plays that
/// clip alone.
/// </summary>
public class AnimationQueue : MonoBehaviour {
	public AnimationSet[] animationSets = new AnimationSet[0];

	private Queue<AnimationInstance> queue = new Queue<AnimationInstance>();
	private AnimationInstance current;

	public void QueueAnimationSet(string _setName) {
		for(int i = 0; i < animationSets.Length; i++) {
			if(animationSets[i].name == _setName) {
				foreach(AnimationInstance inst in animationSets[i].animations) {
					queue.Enqueue(inst);
				}
				return;
			}
		}
		if(GetComponent<Animation>()[_setName] != null) {
			queue.Enqueue(new AnimationInstance(_setName));
		} else {
			Debug.LogError("animation set not found: " + _setName);
		}
	}

	/// <summary>
	/// Ends the current clip at once and starts the next queued one.
	/// </summary>
	public void SkipAnimation() {
		PlayNext();
	}

	public AnimationInstance GetCurrentAnim() {
		return current;
	}

	protected void Update() {
		if(current == null || !GetComponent<Animation>().IsPlaying(current.animName)) {
			PlayNext();
		}
	}

	private void PlayNext() {
		if(queue.Count > 0) {
			current = queue.Dequeue();
		}
		if(current == null) {
			return;
		}
		Animation anim = GetComponent<Animation>();
		AnimationState state = anim[current.animName];
		if(state == null) {
			Debug.LogError("animation clip not found: " + current.animName);
			current = null;
			return;
		}
		anim.Play(current.animName);
		state.speed = current.speed;
	}
}
