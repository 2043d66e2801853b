/*
 * Base lifecycle for cutscene actions. An action moves from Waiting to Running, or to
 * RunningDetached when DoNotWaitForFinish is set. It reaches Completed through Finish, which
 * raises onFinish, or through ForceFinish, which does not. Subclasses override Start, Update,
 * ForceFinish and ReadXml and call the base versions to keep the state and ParentStage set.
 */
using Assets.Scripts.Quests;
using System;
using System.Xml;
using UnityEngine;
using UnityEngine.Events;

namespace Assets.Scripts.Cutscene
{
	[Serializable]
	public class ActionBase
	{
		public enum State
		{
			Waiting,
			Running,
			RunningDetached,
			Completed
		}

		public ActionBase.State CurrentState;

		public bool DoNotWaitForFinish;

		public ActionStage ParentStage;

		public UnityAction onFinish;

		public Quest ParentQuest
		{
			get
			{
				// Throws when ParentStage is null, so this works only after Create or ReadXml has
				// given the action a stage.
				return this.ParentStage.ParentQuest;
			}
		}

		/// <summary>
		/// Counts detached actions as running, whereas IsRunning below accepts only Running.
		/// </summary>
		public bool isRunning()
		{
			return this.CurrentState == ActionBase.State.Running || this.CurrentState == ActionBase.State.RunningDetached;
		}

		public virtual void Start()
		{
			this.CurrentState = ActionBase.State.Running;
			if (this.DoNotWaitForFinish)
			{
				this.CurrentState = ActionBase.State.RunningDetached;
			}
		}

		public virtual void Finish()
		{
			this.CurrentState = ActionBase.State.Completed;
			EventHelper.SafeCall(this.onFinish);
			if (ResourceManager.GetGeneralSettings().DebugMode)
			{
				Debug.LogFormat("Action {0} finished", new object[]
				{
					base.GetType().ToString()
				});
			}
		}

		public virtual void ForceFinish()
		{
			// No onFinish is raised here; subclasses that call Finish from ForceFinish raise it
			// themselves.
			this.CurrentState = ActionBase.State.Completed;
			if (ResourceManager.GetGeneralSettings().DebugMode)
			{
				Debug.LogFormat("Action {0} finished forcefully", new object[]
				{
					base.GetType().ToString()
				});
			}
		}

		public virtual void Update()
		{
		}

		public virtual void Create(Quest parent, ActionStage stage)
		{
			this.DoNotWaitForFinish = false;
			this.ParentStage = stage;
		}

		public virtual bool ReadXml(XmlReader subtree, Quest parent, ActionStage stage = null)
		{
			this.ParentStage = stage;
			return false;
		}

		public bool IsRunning()
		{
			return this.CurrentState == ActionBase.State.Running;
		}

		public bool IsCompleted()
		{
			return this.CurrentState == ActionBase.State.Completed;
		}
	}
}
