/*
 * Drives a card placed in a combat slot. It keeps the attack and defence labels in step with the
 * buffered values, turns a long press into an info view and a short tap into a request to switch
 * between attack and defence, and plays hit and attack effects. A switch goes through
 * CombatWnd.OnChangeCardState. ChangeCombatState updates the highlight sprites and clears
 * changeStateing after a one-second wait, and further taps are refused until then.
 */
using UnityEngine;
using System.Collections;

public class CardCombat : CardShow {

    public UISprite sprite_atkhighlight = null;
    public UISprite sprite_defhighlight = null;

    /// <summary>
    /// True means attack state, shown by the attack highlight; InitState holds the state recorded
    /// at the last StateIfChange check.
    /// </summary>
    public bool CombatState = true;
    public bool InitState = true;

    /// <summary>
    /// Last values written to the labels. They are reset to 0 in OnStart, so a card with a nonzero
    /// Atk or Def gets its labels formatted on the first LateUpdate.
    /// </summary>
    SmartInt mAtk = 0;
    SmartInt mDef = 0;

    float mPressTime = 0;

    bool mPress = false;

    bool changeStateing = false;

    public override void OnStart()
    {
        base.OnStart();

        mAtk = 0;
        mDef = 0;
    }

    public override void Setting()
    {
        print("Setting");

        cardData.Setting(sprite_card, sprite_kuang, sprite_type);
    }

    /// <summary>
    /// Labels are rewritten only when a value changes, using each label's cacheText as the format
    /// pattern. The press timer also runs here: once a press passes 0.5 seconds, mPress is cleared
    /// and the info window opens while the press is still held.
    /// </summary>
    void LateUpdate()
    {
        if (mAtk != Atk)
        {
            mAtk = Atk;

            label_atk.text = string.Format(label_atk.cacheText, mAtk);
        }

        if (mDef != Def)
        {
            mDef = Def;

            label_def.text = string.Format(label_def.cacheText, mDef);
        }

        if (mPress)
        {
            mPressTime += Time.deltaTime;

            if (mPressTime > 0.5f)
            {
                mPress = false;

                ShowInfo();
            }
        }
    }

    /// <summary>
    /// Hidden cards on the enemy side ignore presses. A release within 0.5 seconds switches state
    /// only for a card at OurCombat when CombatWnd reports Self, the card is not the current combat
    /// card, it is neither JinGu nor HunLuan, no combat is running and no switch is pending. After
    /// a long press mPressTime is past 0.5, so the release does nothing.
    /// </summary>
    void OnPress(bool isPressed)
    {
        if (MyTarget < Target.OurCardGroup)
        {
            if (isShow == false)
            {
                return;
            }
        }

        mPress = isPressed;

        if (mPress)
        {
            mPressTime = 0;
        }
        else
        {
            if (mPressTime <= 0.5f)
            {
                if (Window<CombatWnd>.instance.Self)
                {
                    if (Singleton<CombatManager>.instance.currentCardCombat != this)
                    {
                        if (IsJinGu == false && IsHunLuan == false)
                        {
                            if (Window<CombatWnd>.instance.CombatIng == false)
                            {
                                if (MyTarget == Target.OurCombat)
                                {
                                    if (changeStateing == false)
                                    {
                                        ChangeState();
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    void ShowInfo()
    {
        Window<CardInfoWnd>.instance.OtherLock(this);
    }

    /// <summary>
    /// A face-up card flips between attack and defence unless the current controller has a
    /// WuFaShiYong buffer of the matching kind: Def when leaving attack, Attack when entering it. A
    /// face-down card always goes to attack and shakes, with no block check.
    /// </summary>
    void ChangeState()
    {
        if (isShow)
        {
            if (CombatState)
            {
                if (Window<CombatWnd>.instance.CurController.ExistsBuffer((int)ActionID.WuFaShiYong, (int)CantUseType.Def) == false)
                {
                    changeStateing = true;
                    StartCoroutine(Window<CombatWnd>.instance.OnChangeCardState(this, false));
                }
            }
            else
            {
                if (Window<CombatWnd>.instance.CurController.ExistsBuffer((int)ActionID.WuFaShiYong, (int)CantUseType.Attack) == false)
                {
                    changeStateing = true;
                    StartCoroutine(Window<CombatWnd>.instance.OnChangeCardState(this, true));
                }
            }
        }
        else
        {
            changeStateing = true;
            StartCoroutine(Window<CombatWnd>.instance.OnChangeCardState(this, true));
            iTween.ShakePosition(gameObject, iTween.Hash("x", 0.2f, "time", 0.5f, "islocal", false));
        }
    }

    /// <summary>
    /// CombatState is first set to the opposite of state so that ChangeCombatState does not return
    /// early and applies the highlights for state without an effect.
    /// </summary>
    public void InitCombatState(bool state)
    {
        InitState = state;
        CombatState = !state;

        Show(state);
        StartCoroutine(ChangeCombatState(state, false));
    }

    /// <summary>
    /// Returns true once per change since the last check, then takes the current state as the new
    /// baseline.
    /// </summary>
    public bool StateIfChange()
    {
        if (InitState != CombatState)
        {
            InitState = CombatState;

            return true;
        }

        return false;
    }

    public IEnumerator ChangeCombatState(bool state)
    {
        yield return StartCoroutine(ChangeCombatState(state, true));
    }

    /// <summary>
    /// When the card is already in state, this returns at once and leaves changeStateing as it was.
    /// </summary>
    public IEnumerator ChangeCombatState(bool state, bool playeffect)
    {
        if (CombatState == state)
        {
            yield break;
        }

        if (state)
            if (!isShow)
                Show(true);

        CombatState = state;

        if (CombatState)
        {
            if (playeffect)
            {
                TexturePlay.Play(3, transform.position, false);
            }
            sprite_atkhighlight.gameObject.SetActive(true);
            sprite_defhighlight.gameObject.SetActive(false);
        }
        else
        {
            if (playeffect)
            {
                TexturePlay.Play(2, transform.position, false);
            }
            sprite_atkhighlight.gameObject.SetActive(false);
            sprite_defhighlight.gameObject.SetActive(true);
        }

        yield return new WaitForSeconds(1);

        changeStateing = false;
    }

    public void DefenceHit()
    {
        if (!isShow)
        {
            Show(true);
            StartCoroutine(ChangeCombatState(false));
        }
    }

    /// <summary>
    /// Reveals a hidden card, then spawns the claw effect on it, rotated 180 degrees about z when
    /// isUser is false.
    /// </summary>
    public void Hurt(Vector3 targetPosition, bool isUser)
    {
        if (!isShow)
        {
            Show(true);
        }

        GameObject zhuajiFX = Window<CombatFXManager>.instance.SpwanFX(Window<CombatFXManager>.instance.ZhuaJi_1, transform.position, 2);

        if (isUser)
        {
            zhuajiFX.transform.localRotation = Quaternion.identity;
        }
        else
        {
            zhuajiFX.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 180));
        }
    }

    /// <summary>
    /// The effect flies to targetPosition over one second, easing in sharply.
    /// </summary>
    public void AttackDo(Vector3 targetPosition, bool isUser)
    {
        GameObject zhuajiFX = Window<CombatFXManager>.instance.SpwanFX(Window<CombatFXManager>.instance.ZhuaJi_3, transform.position, 1.05f);

        iTween.MoveTo(zhuajiFX, iTween.Hash("position", targetPosition, "time", 1, "easetype", iTween.EaseType.easeInExpo));

        if (isUser)
        {
            zhuajiFX.transform.localRotation = Quaternion.identity;
        }
        else
        {
            zhuajiFX.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 180));
        }
    }
}
