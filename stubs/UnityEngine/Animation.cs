/*
 * Stand-in for Unity's animation components (AnimationModule): Animation records the clips asked
 * for, Animator keeps its settings; nothing is played back.
 */
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimationClip : Object { }

    public class Animation : Behaviour
    {
        List<string> clips = new List<string>();
        /// <summary>Every clip name Play was asked for, in order.</summary>
        public List<string> played = new List<string>();
        public void AddClip(AnimationClip clip, string newName) => clips.Add(newName);
        public AnimationClip GetClip(string name) => clips.Contains(name) ? new AnimationClip { name = name } : null;
        public bool Play(string animation)
        {
            played.Add(animation);
            return clips.Contains(animation);
        }
    }

    public enum AnimatorCullingMode { AlwaysAnimate, CullUpdateTransforms, CullCompletely }

    public class Animator : Behaviour
    {
        public AnimatorCullingMode cullingMode;
    }
}
