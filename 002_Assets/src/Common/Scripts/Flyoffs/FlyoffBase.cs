/*
 * A Choreography that raises static events when a flyoff shows and when it is dismissed, and that
 * registers its duration with FlyoffManager on Awake.
 */
using UnityEngine;
using System;

public class FlyoffBase : Choreography
{
	public static event Action<FlyoffBase> on_show_event;
	public static event Action<FlyoffBase> on_dismiss_event;

	[SerializeField] private FlyoffDepth m_depth;

	public FlyoffDepth Depth
	{
		get { return m_depth; }
	}

	public override void play(Choreography.Options options)
	{
		base.play(options);
	}

	protected override void on_show()
	{
		base.on_show();
		
		if (FlyoffBase.on_show_event != null)
		{
			FlyoffBase.on_show_event(this);
		}
	}

	protected override bool on_finished()
	{
		// Nothing happens unless the base reports the choreography finished.
		if (!base.on_finished())
		{
			return false;
		}

		// Deactivated before on_dismiss_event fires, so listeners see the flyoff already hidden.
		base.gameObject.SetActive(false);
		
		if (FlyoffBase.on_dismiss_event != null)
		{
			FlyoffBase.on_dismiss_event(this);
		}

		return true;
	}

	protected virtual void register()
	{
		// Keyed by runtime type, so each subclass registers its own duration, computed with
		// default Options.
		MonoBehaviourSingleton<FlyoffManager>.Instance.register_duration(GetType(), calculate_duration(new Options()));
	}

	protected override void Awake()
	{
		base.Awake();
		register();
	}
}
