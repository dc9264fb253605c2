/*
 * Represents one card on the combat board. It pairs a shared CardData definition with a
 * per-instance CardDto, records which board area (Target) the card sits in, and keeps a list of
 * timed buffers that change attack and defence or mark status effects. Create instantiates a
 * prefab named after the concrete card type and fills in the dto, target and data before Unity
 * calls Start. Start then runs Load, which calls the subclass's OnStart hook and then the
 * OnLoadedDelegate callback. The widget helpers act on every UIWidget found under the card at
 * Awake, and CheckBuffer must be called each round to expire buffers whose ToRound has passed.
 */
using UnityEngine;
using System.Collections.Generic;

public class Card : MonoBehaviour {

    /// <summary>
    /// Callback fired from the base OnStart once the card's data has been resolved; it receives
    /// this card.
    /// </summary>
    public delegate void OnLoaded(MonoBehaviour go);
    public OnLoaded OnLoadedDelegate = null;

    CardData mCardData = null;
    CardDto mCardDto = null;

    /// <summary>
    /// Board area of the card. Values at or above OurCardGroup count as our side, which GetOur and
    /// RelativelyTarget rely on.
    /// </summary>
    Target mTarget = Target.OurCardGroup;

    public GameObject groupGO = null;
    public UISprite sprite_back = null;

    /// <summary>
    /// Filled once in Awake, including inactive children, and used by Alpha, the depth helpers and
    /// Show; widgets added later are not picked up.
    /// </summary>
    UIWidget[] widgets = null;

    public bool isShow = true;

    /// <summary>
    /// Active buffers. Several ChangeAtk, ChangeDef or swap entries may stack, while JinGu, HunLuan
    /// and XiXue keep at most one entry each.
    /// </summary>
    List<CardBuffer> mBuffers = new List<CardBuffer>();



    public CardData cardData
    {
        get { return mCardData; }
        set { mCardData = value; }
    }

    public CardDto cardDto
    {
        get { return mCardDto; }
        set { mCardDto = value; }
    }

    public void SetTarget(Target target)
    {
        mTarget = target;
    }

    public Target MyTarget
    {
        get { return mTarget; }
    }


    public bool GetOur()
    {
        if (mTarget >= Target.OurCardGroup)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Maps each of the eight listed area targets to combatAreas entries 0 to 7 in order; any other
    /// target, such as a combat slot, gives an empty string.
    /// </summary>
    public string GetCardArea()
    {
        switch (mTarget)
        {
            case Target.OurCardGroup:
                return Window<MainMonoBehavior>.instance.combatAreas[0];
            case Target.EnemyCardGroup:
                return Window<MainMonoBehavior>.instance.combatAreas[1];
            case Target.OurHand:
                return Window<MainMonoBehavior>.instance.combatAreas[2];
            case Target.EnemyHand:
                return Window<MainMonoBehavior>.instance.combatAreas[3];
            case Target.OurTrap:
                return Window<MainMonoBehavior>.instance.combatAreas[4];
            case Target.EnemyTrap:
                return Window<MainMonoBehavior>.instance.combatAreas[5];
            case Target.OurCemetery:
                return Window<MainMonoBehavior>.instance.combatAreas[6];
            case Target.EnemyCemetery:
                return Window<MainMonoBehavior>.instance.combatAreas[7];
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// When CombatWnd reports Self, the raw target is returned. Otherwise the side is mirrored by a
    /// shift of 10: a target whose value X is at or above OurCardGroup becomes X - 10, and one
    /// below becomes X + 10.
    /// </summary>
    public SmartInt RelativelyTarget
    {
        get {

            if (Window<CombatWnd>.instance.Self)
            {
                return (SmartInt)(int)mTarget;
            }

            return mTarget >= Target.OurCardGroup ? (SmartInt)((int)mTarget - 10) : (SmartInt)((int)mTarget + 10);
        }
    }

    /// <summary>
    /// Awake runs inside Instantiate while Start waits until later, so the dto, target and data set
    /// here are already in place when Load checks them. The card keeps its own clone of the dto,
    /// and its data is looked up in CardDataManager by the dto's i field.
    /// </summary>
    public static T Create<T>(CardDto dto, Target target) where T : Card
    {
        GameObject go = GameObject.Instantiate(Resources.Load(typeof(T).FullName)) as GameObject;

        T card = go.GetComponent<T>();

        card.cardDto = dto.Clone();

        card.SetTarget(target);

        card.cardData = CardDataManager.Instance.GetNewItem(dto.i);

        return card;
    }

    /// <summary>
    /// Variant without a dto or target: the target stays OurCardGroup, and Load goes straight to
    /// OnStart because data is set.
    /// </summary>
    public static T Create<T>(CardData data) where T : Card
    {
        GameObject go = GameObject.Instantiate(Resources.Load(typeof(T).FullName)) as GameObject;

        T card = go.GetComponent<T>();

        card.cardData = data;

        return card;
    }

    void Awake()
    {
        widgets = GetComponentsInChildren<UIWidget>(true);

        OnAwake();
    }

    public virtual void OnAwake()
    {

    }

    void Start()
    {
        Load();
    }

    /// <summary>
    /// Data takes priority. A card with neither data nor dto does nothing. A card with only a dto
    /// opens the system info window naming its id instead of calling OnStart, so OnLoadedDelegate
    /// never fires for it.
    /// </summary>
    void Load()
    {
        if (mCardData != null)
        {
            OnStart();
            return;
        }

        if (mCardDto == null)
        {
            return;
        }

        if (mCardData != null)
        {
            OnStart();
        }
        else
        {
            Window<SystemInfoWnd>.instance.Open("card id : " + mCardDto.i + " is none");
        }
    }

    /// <summary>
    /// Subclasses override this and call base so the load callback still fires.
    /// </summary>
    public virtual void OnStart()
    {

        if (OnLoadedDelegate != null)
        {
            OnLoadedDelegate(this);
        }
    }

    /// <summary>
    /// Each widget ends up 0.1 above the given value; for example, Alpha(0.5f) gives 0.6.
    /// </summary>
    public void Alpha(float alpha)
    {
        foreach (var widget in widgets)
        {
            widget.alpha = alpha + 0.1f;
        }
    }

    /// <summary>
    /// Keeps each widget's depth magnitude but forces the sign: a depth of -5 becomes 5 here, and 5
    /// becomes -5 in UnPositiveDepth.
    /// </summary>
    public void PositiveDepth()
    {
        foreach (var widget in widgets)
        {
            widget.depth = Mathf.Abs(widget.depth);
        }
    }

    public void UnPositiveDepth()
    {
        foreach (var widget in widgets)
        {
            widget.depth = -Mathf.Abs(widget.depth);
        }
    }

    /// <summary>
    /// Shifts every widget by the same amount, so their order relative to one another is kept.
    /// </summary>
    public void AddDepth(int depth)
    {
        foreach (var widget in widgets)
        {
            widget.depth += depth;
        }
    }

    /// <summary>
    /// sprite_back is set after the loop, so if it is itself among the widgets, its final state is
    /// still the opposite of show.
    /// </summary>
    public virtual void Show(bool show)
    {
        isShow = show;

        foreach (var item in widgets)
        {
            item.enabled = isShow;
        }

        if (sprite_back != null)
        {
            sprite_back.enabled = !isShow;
        }
    }

    /// <summary>
    /// Sum of ToValue over every ChangeAtk buffer. Two buffers of +200 and -50 give 150, and no
    /// buffers give 0.
    /// </summary>
    SmartInt bufferAtk
    {
        get 
        {
            SmartInt atk = 0;

            mBuffers.ForEach((buffer) =>
            {
                if (buffer.ID == (int)ActionID.ChangeAtk)
                {
                    atk += buffer.ToValue;
                }
            });

            return atk;
        }
    }

    SmartInt bufferDef
    {
        get
        {
            SmartInt def = 0;

            mBuffers.ForEach((buffer) =>
            {
                if (buffer.ID == (int)ActionID.ChangeDef)
                {
                    def += buffer.ToValue;
                }
            });

            return def;
        }
    }

    /// <summary>
    /// While a GongFangZhuanHuan buffer exists, attack is built from the base Def and the defence
    /// buffers, and DefGain does the mirror, so the swap carries the buffers across as well.
    /// </summary>
    BufferGain AtkGain 
    {
        get 
        {
            BufferGain gain = new BufferGain();

            if (IsTransformAtkAndDef)
            {
                gain.OldValue = cardData.Def;
                gain.NewValue = bufferDef;
            }
            else
            {
                gain.OldValue = cardData.Atk;
                gain.NewValue = bufferAtk;
            }

            return gain;
        }
    }

    BufferGain DefGain
    {
        get
        {
            BufferGain gain = new BufferGain();

            if (IsTransformAtkAndDef)
            {
                gain.OldValue = cardData.Atk;
                gain.NewValue = bufferAtk;
            }
            else
            {
                gain.OldValue = cardData.Def;
                gain.NewValue = bufferDef;
            }

            return gain;
        }
    }

    public SmartInt Atk
    {
        get { return AtkGain.Total; }
    }

    public SmartInt Def
    {
        get { return DefGain.Total; }
    }

    public List<CardBuffer> buffers
    {
        get { return mBuffers; }
    }

    /// <summary>
    /// Returns the first buffer with this id, or null when none matches.
    /// </summary>
    public CardBuffer FindBuffer(SmartInt id)
    {
        return mBuffers.Find((obj) => 
        {
            return obj.ID == id;
        }
        );
    }

    public bool ExistsBuffer(ActionID id)
    {
        return mBuffers.Exists((obj) =>
            {
                return obj.ID == (SmartInt)(int)id;
            }
        );
    }

    /// <summary>
    /// Only the first buffer with the id is removed, and its effect object is destroyed with it;
    /// stacked ChangeAtk entries need one call each.
    /// </summary>
    public void CannalBuffer(SmartInt id)
    {
        CardBuffer buffer = FindBuffer(id);

        if (buffer != null)
        {
            if (buffer.EffectGo != null)
            {
                Destroy(buffer.EffectGo);
            }

            mBuffers.Remove(buffer);
        }
    }

    public bool IsJinGu
    {
        get 
        { 
            return FindBuffer((int)ActionID.JinGu) != null;
        }
    }

    public bool IsHunLuan
    {
        get
        {
            return FindBuffer((int)ActionID.HunLuan) != null;
        }
    }

    /// <summary>
    /// Checks existence only, so adding the swap buffer a second time does not swap back.
    /// </summary>
    public bool IsTransformAtkAndDef
    {
        get 
        {
            return FindBuffer((int)ActionID.GongFangZhuanHuan) != null;
        }
    }

    /// <summary>
    /// The index advances only when nothing was removed, so the element that shifts into slot i is
    /// examined too. A buffer with ToRound 3 stays while Round is 3 and is removed once Round is 4.
    /// </summary>
    public void CheckBuffer()
    {
        for (int i = 0; i < mBuffers.Count; )
        {
            if (mBuffers[i].ToRound < Window<CombatWnd>.instance.Round)
            {
                if (mBuffers[i].EffectGo != null)
                {
                    Destroy(mBuffers[i].EffectGo);
                }

                mBuffers.RemoveAt(i);
            }
            else
            {
                i++;
            }
        }
    }

    /// <summary>
    /// Each call appends a new stacking entry with no effect object; v is the amount and r the last
    /// round it lasts.
    /// </summary>
    public void ChangeAtk(SmartInt v, SmartInt r)
    {
        SmartInt id = (int)ActionID.ChangeAtk;

        CardBuffer data = new CardBuffer();
        data.ID = id;
        data.ToValue = v;
        data.ToRound = r;

        mBuffers.Add(data);
    }

    public void ChangeDef(SmartInt v, SmartInt r)
    {
        SmartInt id = (int)ActionID.ChangeDef;

        CardBuffer data = new CardBuffer();
        data.ID = id;
        data.ToValue = v;
        data.ToRound = r;

        mBuffers.Add(data);
    }

    public void TransformAtkAndDef(SmartInt r)
    {
        SmartInt id = (int)ActionID.GongFangZhuanHuan;

        CardBuffer data = new CardBuffer();
        data.ID = id;
        data.ToRound = r;

        mBuffers.Add(data);
    }

    /// <summary>
    /// At most one JinGu buffer exists. The first call attaches an effect that grows from 0.1 to
    /// full scale over half a second. Later calls only set ToRound to r, which can shorten the
    /// buffer as well as extend it.
    /// </summary>
    public void JinGu(SmartInt r)
    {
        SmartInt id = (int)ActionID.JinGu;

        CardBuffer buffer = FindBuffer(id);

        if (buffer == null)
        {
            JinGuEffect effect = JinGuEffect.Create();

            effect.transform.parent = transform;
            effect.transform.localPosition = Vector3.zero;

            effect.transform.localScale = Vector3.one * 0.1f;

            iTween.ScaleTo(effect.gameObject, iTween.Hash("scale", Vector3.one, "time", 0.5f, "easetype", iTween.EaseType.easeOutBack));

            buffer = new CardBuffer();
            buffer.ID = id;
            buffer.ToRound = r;
            buffer.EffectGo = effect.gameObject;

            mBuffers.Add(buffer);
        }

        buffer.ToRound = r;

    }

    /// <summary>
    /// Same single-entry pattern as JinGu, but the effect is placed at full scale with no tween.
    /// </summary>
    public void HunLuan(SmartInt r)
    {
        SmartInt id = (int)ActionID.HunLuan;

        CardBuffer buffer = FindBuffer(id);

        if (buffer == null)
        {
            HunLuanEffect effect = HunLuanEffect.Create();

            effect.transform.parent = transform;
            effect.transform.localPosition = Vector3.zero;

            effect.transform.localScale = Vector3.one;

            buffer = new CardBuffer();
            buffer.ID = id;
            buffer.ToRound = r;
            buffer.EffectGo = effect.gameObject;

            mBuffers.Add(buffer);
        }

        buffer.ToRound = r;
    }

    /// <summary>
    /// Same single-entry pattern, stored under the XiQuShengMing id.
    /// </summary>
    public void XiXue(SmartInt r)
    {
        SmartInt id = (int)ActionID.XiQuShengMing;

        CardBuffer buffer = FindBuffer(id);

        if (buffer == null)
        {
            XiXueEffect effect = XiXueEffect.Create();

            effect.transform.parent = transform;
            effect.transform.localPosition = Vector3.zero;

            effect.transform.localScale = Vector3.one;

            buffer = new CardBuffer();
            buffer.ID = id;
            buffer.ToRound = r;
            buffer.EffectGo = effect.gameObject;

            mBuffers.Add(buffer);
        }

        buffer.ToRound = r;
    }

}
