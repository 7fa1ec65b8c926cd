// Stand-in for the game engine's Component, Behaviour and MonoBehaviour: scripts attached to a
// GameObject, with coroutines, Invoke and messages run by the frame loop in Engine.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public partial class Component : Object
	{
		[NonSerializedClone] private GameObject _gameObject;
		[NonSerializedClone] internal bool awoken;
		[NonSerializedClone] internal bool started;
		[NonSerializedClone] internal bool enabledCalled;

		internal void Attach(GameObject go) { _gameObject = go; }

		internal virtual void ResetForClone(GameObject go)
		{
			_gameObject = go;
			awoken = false;
			started = false;
			enabledCalled = false;
		}

		public GameObject gameObject { get { return _gameObject; } }
		public Transform transform { get { return _gameObject.transform; } }
		public override string name { get { return _gameObject.name; } set { _gameObject.name = value; } }

		public T GetComponent<T>() where T : class { return _gameObject.GetComponent<T>(); }
		public Component GetComponent(Type type) { return _gameObject.GetComponent(type); }
		public T GetComponentInChildren<T>() where T : class { return _gameObject.GetComponentInChildren<T>(); }

		public void SendMessage(string methodName, object value) { _gameObject.SendMessage(methodName, value); }

		public AudioSource audio { get { return _gameObject.audio; } }
		public Animation animation { get { return _gameObject.animation; } }
		public Renderer renderer { get { return _gameObject.renderer; } }

		/// <summary>True while the component takes part in the frame loop.</summary>
		internal virtual bool isRunning { get { return !destroyed && _gameObject.activeInHierarchy; } }
	}

	public partial class Behaviour : Component
	{
		private bool _enabled = true;

		public bool enabled
		{
			get { return _enabled; }
			set
			{
				if (_enabled == value) return;
				_enabled = value;
				Engine.EnabledChanged(this);
			}
		}

		internal override bool isRunning { get { return _enabled && base.isRunning; } }
	}

	public partial class MonoBehaviour : Behaviour
	{
		[NonSerializedClone] internal List<Coroutine> coroutines = new List<Coroutine>();

		internal override void ResetForClone(GameObject go)
		{
			base.ResetForClone(go);
			coroutines = new List<Coroutine>();
		}

		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine, null); }

		public Coroutine StartCoroutine(string methodName, object value)
		{
			IEnumerator routine = Engine.Call(this, methodName, value) as IEnumerator;
			return routine == null ? null : Engine.StartCoroutine(this, routine, methodName);
		}

		public void StopCoroutine(string methodName)
		{
			foreach (Coroutine c in coroutines.ToArray())
				if (c.methodName == methodName) c.Stop();
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine c in coroutines.ToArray()) c.Stop();
		}

		public void Invoke(string methodName, float time) { Engine.Invoke(this, methodName, time); }

		public void CancelInvoke(string methodName) { Engine.CancelInvoke(this, methodName); }

	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	/// <summary>A running coroutine: stepped by the frame loop until its routine ends.</summary>
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string methodName;
		internal object waitingFor;
		internal float resumeTime;
		internal int yieldFrame;
		internal bool done;

		internal void Stop()
		{
			done = true;
			owner.coroutines.Remove(this);
		}
	}
}
