// Replacement for the HOTween tweening library: tweens properties and fields (found by name, public or not) of any
// object with easing, delay, loops, callbacks and ids; Sequence plays tweens one after another. A hidden
// "HOTween" GameObject kept with DontDestroyOnLoad advances every tween by Time.deltaTime in its Update.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using Holoville.HOTween.Core;

namespace Holoville.HOTween
{
	public enum EaseType
	{
		Linear,
		EaseInBack,
		EaseOutBack,
		EaseInOutBack,
		EaseInExpo,
		EaseOutExpo,
		EaseInOutExpo,
		EaseInOutCubic,
		EaseOutQuad,
		EaseInOutQuad,
		EaseOutSine,
		EaseOutBounce
	}

	public enum LoopType
	{
		Restart,
		Yoyo,
		YoyoInverse
	}

	public enum CallbackType
	{
		OnComplete
	}

	/// <summary>
	/// Only ApplyCallback is declared; the library's interface also exposes members such as id,
	/// loops, Play, Pause, Kill and Complete, which in this stub live only on ABSTweenComponent.
	/// </summary>
	public interface IHOTweenComponent
	{
		void ApplyCallback(CallbackType p_callbackType, TweenDelegate.TweenCallback p_callback);
	}

	/// <summary>What a TweenCallbackWParms receives.</summary>
	public class TweenEvent
	{
	}

	/// <summary>Settings of a tween. HOTween.To copies them, so later changes only affect tweens made afterwards.</summary>
	public class TweenParms
	{
		internal List<TweenProp> props = new List<TweenProp>();
		internal EaseType ease = EaseType.EaseOutQuad;
		internal float delay;
		internal int loops = 1;
		internal LoopType loopType = LoopType.Restart;
		internal string id = "";
		internal TweenDelegate.TweenCallback onComplete;
		internal TweenDelegate.TweenCallback onStepComplete;
		internal TweenDelegate.TweenCallback onUpdate;
		internal TweenDelegate.TweenCallbackWParms onUpdateWParms;

		public TweenParms Prop(string p_propName, object p_endVal) { return Prop(p_propName, p_endVal, false); }

		public TweenParms Prop(string p_propName, object p_endVal, bool p_isRelative)
		{
			props.Add(new TweenProp { name = p_propName, value = p_endVal, relative = p_isRelative });
			return this;
		}

		public TweenParms NewProp(string p_propName, object p_endVal) { return NewProp(p_propName, p_endVal, false); }

		public TweenParms NewProp(string p_propName, object p_endVal, bool p_isRelative)
		{
			props.Clear();
			return Prop(p_propName, p_endVal, p_isRelative);
		}

		public TweenParms Ease(EaseType p_easeType) { ease = p_easeType; return this; }
		public TweenParms Delay(float p_delay) { delay = p_delay; return this; }
		public TweenParms Loops(int p_loops) { return Loops(p_loops, LoopType.Restart); }
		public TweenParms Loops(int p_loops, LoopType p_loopType) { loops = p_loops; loopType = p_loopType; return this; }
		public TweenParms Id(string p_id) { id = p_id; return this; }
		public TweenParms OnComplete(TweenDelegate.TweenCallback p_function) { onComplete = p_function; return this; }
		public TweenParms OnStepComplete(TweenDelegate.TweenCallback p_function) { onStepComplete = p_function; return this; }
		public TweenParms OnUpdate(TweenDelegate.TweenCallback p_function) { onUpdate = p_function; return this; }

		public TweenParms OnUpdate(TweenDelegate.TweenCallbackWParms p_function, params object[] p_funcParms)
		{
			// p_funcParms is dropped, and the callback later receives an empty TweenEvent; in the
			// library the TweenEvent carries these parameters and the tween that raised it.
			onUpdateWParms = p_function;
			return this;
		}
	}

	internal class TweenProp
	{
		public string name;
		public object value;
		public bool relative;
		public PropertyInfo property;
		public FieldInfo field;
		public object start;
		public object end;
	}

	/// <summary>A tween of one target's properties.</summary>
	public class Tweener : ABSTweenComponent
	{
		internal object target;
		float duration;
		EaseType ease;
		bool isFrom;
		bool started;
		List<TweenProp> props = new List<TweenProp>();

		internal Tweener(object p_target, float p_duration, TweenParms p_parms, bool p_isFrom)
		{
			target = p_target;
			duration = p_duration;
			isFrom = p_isFrom;
			ease = p_parms.ease;
			delay = p_parms.delay;
			loops = p_parms.loops;
			loopType = p_parms.loopType;
			id = p_parms.id;
			onComplete = p_parms.onComplete;
			onStepComplete = p_parms.onStepComplete;
			onUpdate = p_parms.onUpdate;
			onUpdateWParms = p_parms.onUpdateWParms;
			foreach (TweenProp p in p_parms.props) {
				props.Add(new TweenProp { name = p.name, value = p.value, relative = p.relative });
			}
			// A From tween shows its start values at once, even during its delay.
			if (isFrom) {
				Startup();
				Apply(0);
			}
		}

		internal override float Duration { get { return duration; } }

		internal override bool HasTarget(object p_target) { return ReferenceEquals(target, p_target); }

		internal override bool TargetDestroyed()
		{
			UnityEngine.Object o = target as UnityEngine.Object;
			return (object)o != null && o == null;
		}

		/// <summary>Reads the start values (To) or end values (From) and works out the other end.</summary>
		void Startup()
		{
			started = true;
			for (int i = props.Count - 1; i >= 0; i--) {
				TweenProp p = props[i];
				if (!FindMember(p)) {
					UnityEngine.Debug.LogWarning("HOTween: " + target.GetType().Name + " has no property or field \"" + p.name + "\"");
					props.RemoveAt(i);
					continue;
				}
				object current = p.property != null ? p.property.GetValue(target, null) : p.field.GetValue(target);
				object value = ConvertTo(p.value, current.GetType());
				object other = p.relative ? Mix(current, value, 0, true) : value;
				p.start = isFrom ? other : current;
				p.end = isFrom ? current : other;
			}
		}

		bool FindMember(TweenProp p)
		{
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (Type t = target.GetType(); t != null; t = t.BaseType) {
				p.property = t.GetProperty(p.name, flags);
				if (p.property != null) return true;
				p.field = t.GetField(p.name, flags);
				if (p.field != null) return true;
			}
			return false;
		}

		internal override void Render(float p_time)
		{
			if (p_time < delay) return;
			if (!started) Startup();
			int loop;
			float pos = LoopPosition(p_time, out loop);
			bool back = loop % 2 == 1 && loopType != LoopType.Restart;
			float f;
			if (!back) f = EaseCurve(ease, pos);
			else if (loopType == LoopType.Yoyo) f = EaseCurve(ease, 1 - pos);
			else f = 1 - EaseCurve(ease, pos);
			Apply(f);
		}

		void Apply(float p_factor)
		{
			foreach (TweenProp p in props) {
				object v = Mix(p.start, p.end, p_factor, false);
				if (p.property != null) p.property.SetValue(target, v, null);
				else p.field.SetValue(target, v);
			}
		}

		static object ConvertTo(object p_value, Type p_type)
		{
			if (p_value != null && p_value.GetType() != p_type && p_type.IsPrimitive && p_value is IConvertible) {
				return Convert.ChangeType(p_value, p_type);
			}
			return p_value;
		}

		/// <summary>a + (b - a) * f, or a + b when p_add; floats, ints, and structs of floats (Vector2/3, Color...) field by field.</summary>
		static object Mix(object a, object b, float f, bool p_add)
		{
			if (a is float) {
				float fa = (float)a, fb = (float)b;
				return p_add ? fa + fb : fa + (fb - fa) * f;
			}
			if (a is int) {
				int ia = (int)a, ib = (int)b;
				return p_add ? ia + ib : (int)Math.Round(ia + (ib - ia) * (double)f);
			}
			Type type = a.GetType();
			object r = RuntimeHelpers.GetUninitializedObject(type);
			foreach (FieldInfo fi in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)) {
				if (fi.FieldType == typeof(float)) fi.SetValue(r, Mix(fi.GetValue(a), fi.GetValue(b), f, p_add));
				else fi.SetValue(r, fi.GetValue(a));
			}
			return r;
		}

		/// <summary>Standard easing curves, t from 0 to 1.</summary>
		static float EaseCurve(EaseType p_ease, float t)
		{
			const float s = 1.70158f;
			switch (p_ease) {
			case EaseType.EaseInBack:
				return t * t * ((s + 1) * t - s);
			case EaseType.EaseOutBack:
				t -= 1;
				return t * t * ((s + 1) * t + s) + 1;
			case EaseType.EaseInOutBack: {
				float s2 = s * 1.525f;
				t *= 2;
				if (t < 1) return 0.5f * (t * t * ((s2 + 1) * t - s2));
				t -= 2;
				return 0.5f * (t * t * ((s2 + 1) * t + s2) + 2);
			}
			case EaseType.EaseInExpo:
				return t <= 0 ? 0 : (float)Math.Pow(2, 10 * (t - 1));
			case EaseType.EaseOutExpo:
				return t >= 1 ? 1 : 1 - (float)Math.Pow(2, -10 * t);
			case EaseType.EaseInOutExpo:
				if (t <= 0) return 0;
				if (t >= 1) return 1;
				t *= 2;
				if (t < 1) return 0.5f * (float)Math.Pow(2, 10 * (t - 1));
				return 0.5f * (2 - (float)Math.Pow(2, -10 * (t - 1)));
			case EaseType.EaseInOutCubic:
				t *= 2;
				if (t < 1) return 0.5f * t * t * t;
				t -= 2;
				return 0.5f * (t * t * t + 2);
			case EaseType.EaseOutQuad:
				return -t * (t - 2);
			case EaseType.EaseInOutQuad:
				t *= 2;
				if (t < 1) return 0.5f * t * t;
				t -= 1;
				return -0.5f * (t * (t - 2) - 1);
			case EaseType.EaseOutSine:
				return (float)Math.Sin(t * Math.PI / 2);
			case EaseType.EaseOutBounce:
				if (t < 1 / 2.75f) return 7.5625f * t * t;
				if (t < 2 / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
				if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
				t -= 2.625f / 2.75f;
				return 7.5625f * t * t + 0.984375f;
			default:
				return t;
			}
		}
	}

	/// <summary>Plays the appended tweens one after another.</summary>
	public class Sequence : ABSTweenComponent
	{
		List<ABSTweenComponent> items = new List<ABSTweenComponent>();

		public Sequence()
		{
			paused = true;
			HOTween.Add(this);
		}

		/// <summary>Takes the tween out of HOTween's own list; from now on this sequence plays it.</summary>
		public void Append(IHOTweenComponent p_twMember)
		{
			// Returns nothing; the library's Append returns the new duration of the sequence.
			ABSTweenComponent c = (ABSTweenComponent)p_twMember;
			HOTween.tweens.Remove(c);
			items.Add(c);
		}

		internal override float Duration
		{
			get {
				float d = 0;
				foreach (ABSTweenComponent c in items) d += c.FullDuration;
				return d;
			}
		}

		internal override bool HasTarget(object p_target)
		{
			foreach (ABSTweenComponent c in items) if (c.HasTarget(p_target)) return true;
			return false;
		}

		internal override bool TargetDestroyed()
		{
			foreach (ABSTweenComponent c in items) if (c.TargetDestroyed()) return true;
			return false;
		}

		internal override void Render(float p_time)
		{
			int loop;
			float d = Duration;
			float t = LoopPosition(p_time, out loop) * d;
			if (loop % 2 == 1 && loopType != LoopType.Restart) t = d - t;
			float at = 0;
			foreach (ABSTweenComponent c in items) {
				if (t < at) break;
				c.Render(Math.Min(t - at, c.FullDuration));
				at += c.FullDuration;
			}
		}
	}

	public static class HOTween
	{
		internal static List<ABSTweenComponent> tweens = new List<ABSTweenComponent>();
		static HOTweenRunner runner;

		/// <summary>Runs every tween each frame.</summary>
		class HOTweenRunner : UnityEngine.MonoBehaviour
		{
			void Update()
			{
				Step(UnityEngine.Time.deltaTime);
			}
		}

		internal static void Add(ABSTweenComponent p_tween)
		{
			if (runner == null) {
				UnityEngine.GameObject go = new UnityEngine.GameObject("HOTween");
				UnityEngine.Object.DontDestroyOnLoad(go);
				runner = go.AddComponent<HOTweenRunner>();
			}
			tweens.Add(p_tween);
		}

		static void Step(float p_deltaTime)
		{
			foreach (ABSTweenComponent c in tweens.ToArray()) {
				// Callbacks of earlier tweens may have killed this one.
				if (!tweens.Contains(c)) continue;
				if (c.TargetDestroyed()) {
					tweens.Remove(c);
					continue;
				}
				c.Update(p_deltaTime);
			}
		}

		public static Tweener To(object p_target, float p_duration, string p_propName, object p_endVal)
		{
			return To(p_target, p_duration, new TweenParms().Prop(p_propName, p_endVal));
		}

		public static Tweener To(object p_target, float p_duration, TweenParms p_parms)
		{
			Tweener t = new Tweener(p_target, p_duration, p_parms, false);
			Add(t);
			return t;
		}

		public static Tweener From(object p_target, float p_duration, TweenParms p_parms)
		{
			Tweener t = new Tweener(p_target, p_duration, p_parms, true);
			Add(t);
			return t;
		}

		public static List<IHOTweenComponent> GetTweensById(string p_id, bool p_includeNestedTweens)
		{
			List<IHOTweenComponent> list = new List<IHOTweenComponent>();
			// Only tweens still in HOTween's own list are searched, so p_includeNestedTweens is
			// ignored and a tween appended to a Sequence is never found; the library looks inside
			// sequences when it is true.
			foreach (ABSTweenComponent c in tweens) {
				if (c.id == p_id) list.Add(c);
			}
			return list;
		}

		/// <summary>A copy, so callbacks may change the list meanwhile.</summary>
		static List<ABSTweenComponent> Find(Predicate<ABSTweenComponent> p_match)
		{
			return tweens.FindAll(p_match);
		}

		/// <summary>
		/// These Kill overloads, like Complete, Pause and Play below, return nothing; the library's
		/// versions return how many tweens they affected.
		/// </summary>
		public static void Kill() { tweens.Clear(); }
		public static void Kill(string p_id) { tweens.RemoveAll(c => c.id == p_id); }
		public static void Kill(object p_target) { tweens.RemoveAll(c => c.HasTarget(p_target)); }

		public static void Complete() { foreach (ABSTweenComponent c in tweens.ToArray()) c.Complete(); }
		public static void Complete(string p_id) { foreach (ABSTweenComponent c in Find(c => c.id == p_id)) c.Complete(); }

		public static void Pause(Tweener p_tweener) { foreach (ABSTweenComponent c in Find(c => c == p_tweener)) c.paused = true; }
		public static void Pause(string p_id) { foreach (ABSTweenComponent c in Find(c => c.id == p_id)) c.paused = true; }
		public static void Pause(object p_target) { foreach (ABSTweenComponent c in Find(c => c.HasTarget(p_target))) c.paused = true; }

		public static void Play(Tweener p_tweener) { foreach (ABSTweenComponent c in Find(c => c == p_tweener)) c.paused = false; }
		public static void Play(string p_id) { foreach (ABSTweenComponent c in Find(c => c.id == p_id)) c.paused = false; }
		public static void Play(object p_target) { foreach (ABSTweenComponent c in Find(c => c.HasTarget(p_target))) c.paused = false; }
	}
}

namespace Holoville.HOTween.Core
{
	public class TweenDelegate
	{
		public delegate void TweenCallback();
		public delegate void TweenCallbackWParms(TweenEvent p_callbackData);
	}

	/// <summary>What tweens and sequences share: id, loops, delay, callbacks and the clock.</summary>
	public abstract class ABSTweenComponent : IHOTweenComponent
	{
		public string id = "";
		public int loops = 1;
		internal LoopType loopType = LoopType.Restart;
		internal float delay;
		internal bool paused;
		internal float elapsed;
		internal TweenDelegate.TweenCallback onComplete;
		internal TweenDelegate.TweenCallback onStepComplete;
		internal TweenDelegate.TweenCallback onUpdate;
		internal TweenDelegate.TweenCallbackWParms onUpdateWParms;

		/// <summary>Length of one loop.</summary>
		internal abstract float Duration { get; }
		internal abstract bool HasTarget(object p_target);
		internal abstract bool TargetDestroyed();
		/// <summary>Sets the values for this time since the start (delay included).</summary>
		internal abstract void Render(float p_time);

		/// <summary>Delay plus all loops; infinite for loops -1.</summary>
		internal float FullDuration { get { return loops < 0 ? float.PositiveInfinity : delay + Duration * loops; } }

		public void Kill()
		{
			global::Holoville.HOTween.HOTween.tweens.Remove(this);
		}

		public void Play()
		{
			paused = false;
		}

		public void ApplyCallback(CallbackType p_callbackType, TweenDelegate.TweenCallback p_callback)
		{
			// p_callbackType is ignored and the callback always becomes onComplete; the library
			// sets the callback of the given type.
			onComplete = p_callback;
		}

		/// <summary>Position (0 to 1) within the loop that p_time falls in.</summary>
		internal float LoopPosition(float p_time, out int p_loop)
		{
			float d = Duration;
			if (loops >= 0 && p_time >= FullDuration || d <= 0) {
				p_loop = Math.Max(loops, 1) - 1;
				return 1;
			}
			float t = Math.Max(0, p_time - delay);
			p_loop = (int)(t / d);
			return (t - p_loop * d) / d;
		}

		int LoopsDone(float p_time)
		{
			if (loops >= 0 && p_time >= FullDuration) return loops;
			if (Duration <= 0) return 0;
			return (int)(Math.Max(0, p_time - delay) / Duration);
		}

		internal void Update(float p_deltaTime)
		{
			if (paused) return;
			float previous = elapsed;
			elapsed = Math.Min(elapsed + p_deltaTime, FullDuration);
			Render(elapsed);
			if (elapsed < delay) return;
			CallUpdate();
			for (int i = LoopsDone(previous); i < LoopsDone(elapsed); i++) {
				if (onStepComplete != null) onStepComplete();
			}
			if (elapsed >= FullDuration) {
				global::Holoville.HOTween.HOTween.tweens.Remove(this);
				if (onComplete != null) onComplete();
			}
		}

		void CallUpdate()
		{
			if (onUpdate != null) onUpdate();
			if (onUpdateWParms != null) onUpdateWParms(new TweenEvent());
		}

		/// <summary>Jumps to the end and calls OnUpdate and OnComplete; infinite loops are left alone.</summary>
		internal void Complete()
		{
			if (loops < 0) return;
			elapsed = FullDuration;
			Render(elapsed);
			global::Holoville.HOTween.HOTween.tweens.Remove(this);
			CallUpdate();
			if (onComplete != null) onComplete();
		}
	}
}

namespace Holoville.HOTween.Plugins
{
	// The project imports this namespace; none of its plug-ins are needed.
	internal static class PluginsPlaceholder
	{
	}
}
