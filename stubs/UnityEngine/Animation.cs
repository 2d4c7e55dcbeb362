// Stand-ins for UnityEngine.Animation, AnimationState and AnimationClip (Unity's engine is absent): no pose is
// animated; clips are blank placeholders with lengths, and a state's time runs with game time while it plays.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        /// <summary>The clip's length in seconds; set by whoever makes the placeholder.</summary>
        public float length { get; set; }
        public WrapMode wrapMode { get; set; }

        internal readonly List<AnimationEvent> events = new List<AnimationEvent>();
        public void AddEvent(AnimationEvent evt) { events.Add(evt); }
    }

    public class AnimationEvent
    {
        public float time { get; set; }
        public string functionName { get; set; }
    }

    public enum WrapMode { Default = 0, Loop = 2, PingPong = 4, ClampForever = 8 }

    public class AnimationState
    {
        float startedAt, speedValue = 1f;
        internal bool playing;

        internal AnimationState(AnimationClip clip, string name)
        {
            this.clip = clip;
            this.name = name;
            wrapMode = clip.wrapMode;
        }

        public AnimationClip clip { get; private set; }
        public string name { get; private set; }
        public WrapMode wrapMode { get; set; }
        public float length { get { return clip.length; } }

        public float speed
        {
            get { return speedValue; }
            set { float t = time; speedValue = value; time = t; }
        }

        public float time
        {
            get { return playing ? (Time.time - startedAt) * speedValue : 0f; }
            set { startedAt = Time.time - (speedValue == 0f ? 0f : value / speedValue); }
        }

        internal bool Running
        {
            get { return playing && (wrapMode == WrapMode.Loop || wrapMode == WrapMode.PingPong || wrapMode == WrapMode.ClampForever || speedValue == 0f || time < length); }
        }

        internal void Start()
        {
            playing = true;
            time = 0f;
            fired = -1f;
        }

        float fired = -1f;

        // Sends the clip's events that the state's time has passed since the last call.
        internal void FireEvents(GameObject target)
        {
            // Time is clamped to the clip's length, and fired is not reset when a clip wraps, so a
            // looping clip's events fire only on its first pass in this stub; Unity sends them
            // again on each loop.
            float t = Mathf.Min(time, length);
            foreach (var e in clip.events)
                if (e.time > fired && e.time <= t) target.SendMessage(e.functionName);
            fired = t;
        }
    }

    public class Animation : Behaviour, IEnumerable
    {
        List<AnimationState> states = new List<AnimationState>();
        Queue<string> queued = new Queue<string>();

        public AnimationClip clip { get; set; }
        public bool playAutomatically { get; set; } = true;

        public AnimationState this[string name] { get { return states.FirstOrDefault(s => s.name == name); } }

        public void AddClip(AnimationClip clip, string newName) { states.Add(new AnimationState(clip, newName)); }
        public AnimationClip GetClip(string name) { return this[name]?.clip; }
        public IEnumerator GetEnumerator() { return states.GetEnumerator(); }

        public bool isPlaying { get { Advance(); return states.Any(s => s.Running); } }

        public bool IsPlaying(string name)
        {
            Advance();
            var s = this[name];
            return s != null && s.Running;
        }

        public bool Play() { return clip != null && Play(clip.name); }

        public bool Play(string name)
        {
            var state = this[name];
            if (state == null)
            {
                Debug.LogWarning("The animation state " + name + " could not be played because it couldn't be found!");
                return false;
            }
            queued.Clear();
            foreach (var s in states) s.playing = false;
            state.Start();
            return true;
        }

        public void CrossFade(string name) { Play(name); }
        /// <summary>
        /// This stub switches at once and ignores fadeLength, where Unity blends from the playing
        /// clip over that time.
        /// </summary>
        public void CrossFade(string name, float fadeLength) { Play(name); }

        public void CrossFadeQueued(string name, float fadeLength) { CrossFadeQueued(name); }

        public void CrossFadeQueued(string name)
        {
            if (isPlaying) queued.Enqueue(name);
            else Play(name);
        }

        public void Stop()
        {
            queued.Clear();
            foreach (var s in states) s.playing = false;
        }

        // A queued clip starts when the one before it has ended.
        void Advance()
        {
            while (queued.Count > 0 && !states.Any(s => s.Running))
            {
                var state = this[queued.Dequeue()];
                if (state == null) continue;
                foreach (var s in states) s.playing = false;
                state.Start();
            }
        }

        // Animation events fire after Update (Engine.Step calls this).
        internal static void FireEvents()
        {
            foreach (var a in Object.FindObjectsOfType<Animation>())
                if (a.enabled) foreach (var s in a.states.Where(s => s.playing).ToList()) s.FireEvents(a.gameObject);
        }

        internal override void OnEngineEnable()
        {
            if (playAutomatically && clip != null && !states.Any(s => s.playing)) Play();
        }

        internal override void Renew()
        {
            queued = new Queue<string>();
            var old = states;
            states = new List<AnimationState>();
            foreach (var s in old) states.Add(new AnimationState(s.clip, s.name));
        }
    }
}
