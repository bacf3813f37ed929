// Stand-in for SmoothMoves' BoneAnimation: a rig whose bones are the child objects of the
// animation's object, found by name. Bones are tinted through their SpriteRenderers, SyncLayer
// copies a layer onto every bone, and clips are played by name: one state per clip whose time runs
// at its speed while it plays (Unity's Animation rules: Play with StopAll stops the other clips and
// does not rewind a clip already playing; Stop stops and rewinds them all).
using System.Collections.Generic;
using UnityEngine;

namespace SmoothMoves
{
    /// <summary>The play state of one clip of a BoneAnimation.</summary>
    public class AnimationStateSM
    {
        public readonly string name;
        public float speed = 1f;
        public float time;
        public bool enabled;

        internal AnimationStateSM(string name)
        {
            this.name = name;
        }
    }

    public class BoneAnimation : MonoBehaviour
    {
        private readonly Dictionary<string, AnimationStateSM> _states = new Dictionary<string, AnimationStateSM>();

        /// <summary>The state of the named clip.</summary>
        public AnimationStateSM this[string clipName]
        {
            get
            {
                AnimationStateSM state;
                if (!_states.TryGetValue(clipName, out state))
                {
                    state = new AnimationStateSM(clipName);
                    _states[clipName] = state;
                }
                return state;
            }
        }

        /// <summary>The bone of that name below this object, or null when the rig has no such bone.</summary>
        public Transform GetBoneTransform(string boneName)
        {
            return FindBone(transform, boneName);
        }

        /// <summary>Tints the bone: the colour is blended over its untinted (white) colour by blendingWeight.</summary>
        public void SetBoneColor(string boneName, Color color, float blendingWeight = 1f)
        {
            Transform bone = GetBoneTransform(boneName);
            SpriteRenderer sprite = bone != null ? bone.GetComponent<SpriteRenderer>() : null;
            if (sprite == null) return;
            Color white = Color.white;
            sprite.color = new Color(white.r + (color.r - white.r) * blendingWeight, white.g + (color.g - white.g) * blendingWeight,
                white.b + (color.b - white.b) * blendingWeight, white.a + (color.a - white.a) * blendingWeight);
        }

        /// <summary>Puts every bone on that layer.</summary>
        public void SyncLayer(int layer)
        {
            SetLayer(transform, layer);
        }

        /// <summary>A rig here has one layer, so StopSameLayer stops the same clips as StopAll.</summary>
        public void Play(string clipName, PlayMode mode)
        {
            AnimationStateSM state = this[clipName];
            foreach (AnimationStateSM other in _states.Values)
            {
                if (other != state) other.enabled = false;
            }
            state.enabled = true;
        }

        public void Stop()
        {
            foreach (AnimationStateSM state in _states.Values)
            {
                state.enabled = false;
                state.time = 0f;
            }
        }

        private void Update()
        {
            foreach (AnimationStateSM state in _states.Values)
            {
                if (state.enabled) state.time += Time.deltaTime * state.speed;
            }
        }

        private static Transform FindBone(Transform parent, string boneName)
        {
            for (int i = 0; i < parent.childCount; i++)
            {
                Transform child = parent.GetChild(i);
                if (child.name == boneName) return child;
                Transform found = FindBone(child, boneName);
                if (found != null) return found;
            }
            return null;
        }

        private static void SetLayer(Transform parent, int layer)
        {
            for (int i = 0; i < parent.childCount; i++)
            {
                Transform child = parent.GetChild(i);
                child.gameObject.layer = layer;
                SetLayer(child, layer);
            }
        }
    }
}
