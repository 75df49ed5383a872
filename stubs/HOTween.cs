// Stand-in for the HOTween tween library: a tween moves a float or Vector3 field or property to
// its end value over game time, frame by frame, and calls OnComplete when it ends.
using System;
using System.Collections.Generic;
using System.Reflection;
using Holoville.HOTween.Core;
using UnityEngine;

namespace Holoville.HOTween.Core {

	public class TweenEvent {
		public object[] parms;
	}
}

namespace Holoville.HOTween {

	public enum EaseType { Linear, EaseOutExpo }

	public class HOTween {
		// The tweens that are playing.
		internal static List<Tweener> running = new List<Tweener>();

		public static void Init(bool permanent, bool rename, bool overwrite){
		}

		public static Tweener To(object target, float duration, TweenParms parms){
			Tweener tweener = new Tweener{ target = target, duration = duration, parms = parms };
			running.Add(tweener);
			return tweener;
		}

		internal static void Update(float step){
			foreach(Tweener tweener in running.ToArray()){
				if(tweener.Step(step)){
					running.Remove(tweener);
				}
			}
		}
	}

	public class TweenParms {
		internal string prop;
		internal object to;
		internal bool relative;
		internal EaseType ease;
		internal Action<TweenEvent> onComplete;
		internal object[] args;

		public TweenParms Prop(string name, object value, bool isRelative = false){
			prop = name;
			to = value;
			relative = isRelative;
			return this;
		}

		public TweenParms Ease(EaseType easeType){
			ease = easeType;
			return this;
		}

		public TweenParms OnComplete(Action callback){
			onComplete = e => callback();
			return this;
		}

		public TweenParms OnComplete(Action<TweenEvent> callback, params object[] callbackParms){
			onComplete = callback;
			args = callbackParms;
			return this;
		}
	}

	public class Tweener {
		internal object target;
		internal float duration;
		internal TweenParms parms;
		internal float delay;
		private float elapsed;
		private object from;

		// Moves the value one frame on; true once the tween has ended.
		internal bool Step(float step){
			elapsed += step;
			float k = Math.Min(1f, (elapsed - delay) / duration);
			if(k < 0f){
				return false;
			}
			if(from == null){
				from = Value(null);
			}
			float e = parms.ease == EaseType.EaseOutExpo && k < 1f ? 1f - (float)Math.Pow(2, -10 * k) : k;
			if(from is float f){
				Value(f + ((float)parms.to - (parms.relative ? 0f : f)) * e);
			}else{
				Value((Vector3)from + ((Vector3)parms.to - (parms.relative ? new Vector3() : (Vector3)from)) * e);
			}
			if(k == 1f && parms.onComplete != null){
				parms.onComplete(new TweenEvent{ parms = parms.args });
			}
			return k == 1f;
		}

		// Reads the target's field or property, or writes it when a value is given.
		private object Value(object value){
			PropertyInfo property = target.GetType().GetProperty(parms.prop);
			FieldInfo field = target.GetType().GetField(parms.prop);
			if(value == null){
				return property != null ? property.GetValue(target) : field.GetValue(target);
			}
			if(property != null){
				property.SetValue(target, value);
			}else{
				field.SetValue(target, value);
			}
			return value;
		}
	}

	public class SequenceParms {
	}

	// Tweens put in a sequence start at their own time once the sequence plays.
	public class Sequence {
		private List<Tweener> tweeners = new List<Tweener>();
		private float duration;

		public Sequence(SequenceParms parms){
		}

		public void Insert(float time, Tweener tweener){
			HOTween.running.Remove(tweener);
			tweener.delay = time;
			tweeners.Add(tweener);
			duration = Math.Max(duration, time + tweener.duration);
		}

		public void Append(Tweener tweener){
			Insert(duration, tweener);
		}

		public void Play(){
			HOTween.running.AddRange(tweeners);
		}
	}
}
