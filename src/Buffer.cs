using UnityEngine;

public class CardBuffer{
	/// <summary>
	/// buffer属性的多少.
	/// </summary>
	public SmartInt ToValue{
		get;
		set;
	}
	/// <summary>
	/// 持续多少回合.
	/// </summary>
	public SmartInt ToRound{
		// BufferIcon shows this value minus the current combat round as the rounds left.
		get;
		set;
	}
	/// <summary>
	/// buffer类型
	/// </summary>
	/// <value>The id.</value>
	public SmartInt ID{
		get;
		set;
	}
	/// <summary>
	/// 用于销毁
	/// </summary>
	/// <value>The effect go.</value>
	public GameObject EffectGo{
		get;
		set;
	}
}

public class BufferGain{
	public SmartInt OldValue{
		get;
		set;
	}
	public SmartInt NewValue{
		get;
		set;
	}

	public SmartInt Total{
		// Computed on every read and never stored. For example, old 3 and new 2 give 5.
		get{return OldValue+NewValue;}
	}
}
