/*
 * Tints the tagged sprites under this object along one day–sunset–night scale, where 0 is day, 0.5
 * is sunset and 1 is night. Awake collects seven tag groups through BackFind. ChangeLight,
 * ChangeFadeIn and ChangeBlack then walk those arrays and paint only objects inside this
 * transform's hierarchy. The Set methods jump straight to a time slot, the Change methods step
 * toward one in a coroutine, and the FadeIn and FadeOut methods blend from or to transparent
 * black. The Currunt colour fields hold the last tint painted for each group, and ChangeBlack
 * starts from them; every public method except the TimeValue setter stops running coroutines
 * before it starts its own work.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 時間帯背景の遷移スクリプト
/// </summary>
[ExecuteInEditMode]
public class CharagekiBgTimeslot : MonoBehaviour {
    /// <summary>
    /// フェードデフォルト比率
    /// </summary>
    private const float FadeRatioDefault = 0.05f;

    /// <summary>
    /// 一定時間まつ。
    /// </summary>
    private const float fixedWaitTime = 0;

    #region GameObject[]フィールド
    /// <summary>
    /// 空背景タグを付けたGameObject配列
    /// </summary>
    private GameObject[] SkySpirtes;

    /// <summary>
    /// 雲背景タグを付けたGameObject配列
    /// </summary>
    private GameObject[] CloudSpirtes;

    /// <summary>
    /// 一番奥の、景色タグを付けたGameObject配列
    /// </summary>
    private GameObject[] BackSpirtes;

    /// <summary>
    /// 景色前のフィルタータグを付けたGameObject配列
    /// </summary>
    private GameObject[] EffectBackSpirtes;

    /// <summary>
    /// 影タグを付けたGameObject配列
    /// </summary>
    private GameObject[] ShadowSpirtes;

    /// <summary>
    /// 光源タグを付けたGameObject配列
    /// </summary>
    private GameObject[] LightSpirtes;

    /// <summary>
    /// 光源フィルタータグを付けたGameObject配列
    /// </summary>
    private GameObject[] HikariSpirtes;
    #endregion

    #region 時間帯とスプライトの色
    /// <summary>
    /// 昼の空の色
    /// </summary>
    public Color DaySkyColor = new Color(1, 1, 1, 1);

    /// <summary>
    /// 夕方の空の色
    /// </summary>
    public Color SunsetSkyColor = new Color(0.8f, 0.5f, 0.3f, 1);

    /// <summary>
    /// 夜の空の色
    /// </summary>
    public Color MoonSkyColor = new Color(0.3f, 0.3f, 0.5f, 1);

    /// <summary>
    /// 現在の空の色
    /// </summary>
    private Color CurruntSkyColor = new Color(1, 1, 1, 1);

    /// <summary>
    /// 昼の雲の色
    /// </summary>
    public Color DayCloudColor = new Color(1, 1, 1, 1);

    /// <summary>
    /// 夕方の雲の色
    /// </summary>
    public Color SunsetCloudColor = new Color(0.8f, 0.5f, 0.3f, 1);

    /// <summary>
    /// 夜の雲の色
    /// </summary>
    public Color MoonCloudColor = new Color(0.3f, 0.3f, 0.5f, 1);

    /// <summary>
    /// 現在の雲の色
    /// </summary>
    private Color CurruntCloudColor = new Color(1, 1, 1, 1);

    /// <summary>
    /// 昼の背景の色
    /// </summary>
    public Color DayBackColor = new Color(1, 1, 1, 1);

    /// <summary>
    /// 夕方の背景の色
    /// </summary>
    public Color SunsetBackColor = new Color(0.8f, 0.5f, 0.3f, 1);

    /// <summary>
    /// 夜の背景の色
    /// </summary>
    public Color MoonBackColor = new Color(0.3f, 0.3f, 0.5f, 1);

    /// <summary>
    /// 現在の背景の色
    /// </summary>
    private Color CurruntBackColor = new Color(1, 1, 1, 1);

    /// <summary>
    /// 昼の背景前の色
    /// </summary>
    public Color DayfBackColor = new Color(1, 1, 1, 1);

    /// <summary>
    /// 夕方の背景前の色
    /// </summary>
    public Color SunsetfBackColor = new Color(0.8f, 0.5f, 0.3f, 1);

    /// <summary>
    /// 夜の背景前の色
    /// </summary>
    public Color MoonfBackColor = new Color(0.3f, 0.3f, 0.5f, 1);

    /// <summary>
    /// 現在の背景前の色
    /// </summary>
    private Color CurruntfBackColor = new Color(1, 1, 1, 1);

    /// <summary>
    /// 昼の影の色
    /// </summary>
    public Color DayShadowColor = new Color(1, 1, 1, 0.8f);

    /// <summary>
    /// 夕方の影の色
    /// </summary>
    public Color SunsetShadowColor = new Color(0.8f, 0.5f, 0.3f, 0.6f);

    /// <summary>
    /// 夜の影の色
    /// </summary>
    public Color MoonShadowColor = new Color(0.3f, 0.3f, 0.5f, 0.2f);

    /// <summary>
    /// 現在の影の色
    /// </summary>
    private Color CurruntShadowColor = new Color(1, 1, 1, 1);

    /// <summary>
    /// 昼の光源の色
    /// </summary>
    public Color DayLightColor = new Color(0, 0, 0, 0);

    /// <summary>
    /// 夕方の光源の色
    /// </summary>
    public Color SunsetLightColor = new Color(0.8f, 0.5f, 0.3f, 1);

    /// <summary>
    /// 夜の光源の色
    /// </summary>
    public Color MoonLightColor = new Color(0.8f, 0.8f, 1, 1);

    /// <summary>
    /// 現在の光源の色
    /// </summary>
    private Color CurruntLightColor = new Color(1, 1, 1, 1);

    /// <summary>
    /// 昼の光源前の色
    /// </summary>
    public Color DayHikariColor = new Color(1, 1, 1, 0.8f);

    /// <summary>
    /// 夕方の光源前の色
    /// </summary>
    public Color SunsetHikariColor = new Color(0.8f, 0.5f, 0.3f, 1);

    /// <summary>
    /// 夜の光源前の色
    /// </summary>
    public Color MoonHikariColor = new Color(0.3f, 0.3f, 0.5f, 1);

    /// <summary>
    /// 現在の光源前の色
    /// </summary>
    private Color CurruntHikariColor = new Color(1, 1, 1, 1);

    #endregion

    /// <summary>
    /// 黒色、透明
    /// </summary>
    private Color cBlack = new Color(0, 0, 0, 0);

    /// <summary>
    /// 時間帯変更でかかる時間
    /// </summary>
    public float fadeTime = 0.01f;

    /// <summary>
    /// 光源の強さ
    /// </summary>
    public float lightPower = 1;

    /// <summary>
    /// フェード色変更比率
    /// </summary>
    private float fadeRatio = FadeRatioDefault;

    /// <summary>
    /// タイムバリューメンバー変数
    /// </summary>
    private float timeValue;

    /// <summary>
    /// タイムバリュープロパティアクセッサ
    /// </summary>
    public float TimeValue
    {
        get
        {
            return timeValue;
        }
        set
        {
            // Assigning the same value again skips the repaint. The setter neither clamps the
            // value nor stops a running coroutine, so a fade in progress overwrites these colours
            // on its next step.
            if (timeValue != value)
            {
                timeValue = value;
                // Values outside 0..1 are passed through as they are; ChangeLight's curve decides
                // what they look like.
                ChangeLight(timeValue);
            }
        }
    }

    /// <summary>
    /// 初期化
    /// </summary>
    void Awake()
    {
        // The tag arrays must be filled before the first ChangeLight, which reads them without a
        // null check. With ExecuteInEditMode this also runs in the editor.
        BackFind();
        // timeValue is a private unserialized field, so it is 0 here and the day palette is
        // painted.
        ChangeLight(timeValue);
    }

    /// <summary>
    /// 昼になる。
    /// </summary>
    public void SetDaylight()
    {
        // Stopping coroutines first keeps a running Fade, FadeIn or FadeOutSub from repainting
        // over the instant change on its next step.
        StopAllCoroutines();
        // The field is written directly rather than through TimeValue, so the repaint happens even
        // when the value is already 0.
        timeValue = 0;
        ChangeLight(timeValue);
    }

    /// <summary>
    /// 夕方になる。
    /// </summary>
    public void SetSunset()
    {
        StopAllCoroutines();
        // Same direct write as SetDaylight; 0.5 is the exact point where ChangeLight switches from
        // the day–sunset segment to the sunset–night segment.
        timeValue = 0.5f;
        ChangeLight(timeValue);
    }

    /// <summary>
    /// 夜になる。
    /// </summary>
    public void SetNight()
    {
        StopAllCoroutines();
        // At 1 the sunset–night weight is 1, so every group shows its night colour.
        timeValue = 1;
        ChangeLight(timeValue);
    }

    /// <summary>
    /// 昼へ遷移する。
    /// </summary>
    public void ChangeDaylight()
    {
        StopAllCoroutines();
        // Nothing is started when timeValue already equals 0.
        if (timeValue != 0)
        {
            // Order matters here. StartCoroutine runs Fade synchronously up to its first yield, so
            // Fade's loop starts from the old timeValue. Assigning 0 first would make Fade start
            // at the target and collapse the transition into a single ChangeLight(0).
            StartCoroutine("Fade", 0f);
            // From here on, timeValue and TimeValue report the target for the whole fade, while
            // the sprites still show intermediate colours.
            timeValue = 0;
        }
    }

    /// <summary>
    /// 夕方へ遷移する。
    /// </summary>
    public void ChangeSunset()
    {
        StopAllCoroutines();
        // 0.5 is exactly representable as a float, so comparing with the stored 0.5f is exact.
        if (timeValue != 0.5)
        {
            // With the default fadeRatio of 0.05 starting from day, Fade paints 0, 0.05, 0.10 and
            // so on up to about 0.5, about eleven ChangeLight calls with one per resumed step.
            StartCoroutine("Fade", 0.5f);
            timeValue = 0.5f;
        }
    }

    /// <summary>
    /// 夜へ遷移する。
    /// </summary>
    public void ChangeNight()
    {
        StopAllCoroutines();
        if (timeValue != 1)
        {
            // From day, this passes through the sunset colours on the way, because Fade walks the
            // continuous 0..1 scale.
            StartCoroutine("Fade", 1f);
            timeValue = 1;
        }
    }

    /// <summary>
    /// 背景を検索する
    /// </summary>
    [ContextMenu("Refind spirtes.")]
    void BackFind()
    {
        //検索する
        SkySpirtes = GameObject.FindGameObjectsWithTag("EffectSky");
        // FindGameObjectsWithTag searches the whole scene. It returns only active objects, returns
        // an empty array when no object has the tag, and throws if the tag is not defined. The
        // context menu entry lets the search be re-run after sprites change, and filtering to this
        // object's hierarchy happens later, in each paint method.
        CloudSpirtes = GameObject.FindGameObjectsWithTag("EffectCloud");
        BackSpirtes = GameObject.FindGameObjectsWithTag("EffectBackground");
        EffectBackSpirtes = GameObject.FindGameObjectsWithTag("EffectBackgroundFront");
        ShadowSpirtes = GameObject.FindGameObjectsWithTag("EffectShadow");
        LightSpirtes = GameObject.FindGameObjectsWithTag("EffectNightLight");
        HikariSpirtes = GameObject.FindGameObjectsWithTag("EffectLuminous");
    }

    /// <summary>
    /// フェードイン、アウトの処理
    /// </summary>
    /// <param name="Value">値</param>
    IEnumerator Fade(float Value)
    {
        // The direction comes from timeValue, which the Change methods have not yet overwritten.
        // Going from night (1) to day (0) takes the descending branch.
        if (Value < timeValue)
        {
            //値を更新する
            for (float i = timeValue; i >= Value; i -= fadeRatio)
            {
                // Each step repaints every group at the intermediate value, and the loop ends as
                // soon as i passes Value. From 1 down to 0 with a ratio of 0.05, that is about
                // twenty steps.
                ChangeLight(i);
                // fixedWaitTime is 0, so each step resumes on a later frame after the shortest
                // possible wait. The speed of the transition therefore depends on fadeRatio and
                // the frame rate.
                yield return new WaitForSeconds(fixedWaitTime);
            }
        }
        else
        {
            // Ascending case, for example sunset 0.5 up to night 1.
            for (float i = timeValue; i <= Value; i += fadeRatio)
            {
                ChangeLight(i);
                yield return new WaitForSeconds(fixedWaitTime);
            }
        }
    }

    /// <summary>
    /// (フェードアウト関連)
    /// フェードアウトし、画面を黒くする。
    /// </summary>
    public void FadeOut(float ratio = FadeRatioDefault)
    {
        // fadeRatio is a shared field and keeps this value afterwards, so later Fade and FadeIn
        // runs also step by it. It must be positive, or FadeOutSub's loop never reaches 1.
        fadeRatio = ratio;
        StopAllCoroutines();
        // FadeOutSub darkens from whatever colours the Currunt fields last recorded, not from the
        // palette.
        StartCoroutine("FadeOutSub");
    }

    /// <summary>
    /// (フェードアウト関連)
    /// 画面を真っ黒にする。
    /// </summary>
    public void SetBlack()
    {
        StopAllCoroutines();
        // ChangeBlack(1) lerps every recorded colour fully onto cBlack, whose alpha is 0. Sky,
        // cloud, filter, shadow and luminous sprites become transparent black, the background
        // alpha becomes Clamp01(1.5*0)=0, and the night lights are switched off.
        ChangeBlack(1);
    }

    /// <summary>
    /// フェードアウトの処理
    /// </summary>
    IEnumerator FadeOutSub()
    {
        // f runs 0, ratio, 2*ratio and so on while it is at most 1; with the default 0.05 that is
        // about twenty-one ChangeBlack calls.
        for (float f = 0; f <= 1f; f += fadeRatio)
        {
            // ChangeBlack starts each time from the colour it stored on the previous call, so the
            // darkening compounds. For linear groups, f=0.05 keeps 95% of the colour and then
            // f=0.1 keeps 90% of what is left, 85.5% in all. The first call, at f=0, changes no
            // colour.
            ChangeBlack(f);
            yield return new WaitForSeconds(fixedWaitTime);
        }
        // One extra frame passes before the coroutine ends; no colours change during it.
        yield return null;
    }

    /// <summary>
    /// (フェードイン関連)
    /// 昼、夕方、夜をフェードインさせる。
    /// </summary>
    public void FadeInDayLight(float ratio = FadeRatioDefault)
    {
        // fadeRatio stays in effect for later fades and must be positive for FadeIn's loop to end.
        fadeRatio = ratio;
        // SetBlack stops any running coroutine and paints transparent black, so the fade-in always
        // starts from the same dark frame whatever was showing before.
        SetBlack();
        // timeValue is set without ChangeLight because ChangeFadeIn reads it on every step, and
        // exactly 0 selects the day palette. A later Change method will fade from 0.
        timeValue = 0;
        StartCoroutine("FadeIn");
    }

    /// <summary>
    /// (フェードイン関連)
    /// 昼、夕方、夜をフェードインさせる。
    /// </summary>
    public void FadeInSunset(float ratio = FadeRatioDefault)
    {
        fadeRatio = ratio;
        SetBlack();
        // 0.5 selects the sunset palette through ChangeFadeIn's <= 0.5 test. It also turns the
        // night lights on there, because their test is < 0.5.
        timeValue = 0.5f;
        StartCoroutine("FadeIn");
    }

    /// <summary>
    /// (フェードイン関連)
    /// 昼、夕方、夜をフェードインさせる。
    /// </summary>
    public void FadeInNight(float ratio = FadeRatioDefault)
    {
        fadeRatio = ratio;
        SetBlack();
        // Any value above 0.5 selects the night palette, and 1 also makes later Change methods
        // fade from night.
        timeValue = 1;
        StartCoroutine("FadeIn");
    }

    /// <summary>
    /// フェードインの処理
    /// </summary>
    IEnumerator FadeIn()
    {
        // f is fade progress from 0 up to at most 1; at f=1 each sprite would sit exactly on its
        // target palette colour.
        for (float f = 0; f <= 1f; f += fadeRatio)
        {
            // ChangeFadeIn blends from cBlack each time rather than from the previous colour, so
            // unlike the fade-out these steps do not compound.
            ChangeFadeIn(f);
            yield return new WaitForSeconds(fixedWaitTime);
        }
        yield return null;
    }

    /// <summary>
    /// 時間帯の背景を遷移する。
    /// </summary>
    /// <param name="Value">値</param>
    void ChangeLight(float Value)
    {
        //空背景タグの色を変更する
        if (SkySpirtes.Length > 0)
        {
            // Only tagged objects inside this object's hierarchy are painted (IsChildOf is also
            // true for the transform itself). Several instances in one scene can therefore each
            // drive their own sprites, even though the tag search covers the whole scene.
            for (int i = 0; i < SkySpirtes.Length; i++)
            {
                //this以下の要素なら
                if (SkySpirtes[i].transform.IsChildOf(this.transform))
                {
                    // There are two segments. Below 0.5, day blends to sunset with the eased
                    // weight (2V)^2, so V=0.25 gives weight 0.25 and the default sky (0.95, 0.875,
                    // 0.825). From 0.5 up, sunset blends to night linearly, so V=0.75 gives weight
                    // 0.5 and (0.55, 0.4, 0.4).
                    if (Value < 0.5)
                    {
                        // Color.Lerp clamps its weight to 0..1. Squaring turns a negative V into a
                        // positive weight, so V=-0.5 gives weight 1 and the sunset colour.
                        CurruntSkyColor = Color.Lerp(DaySkyColor, SunsetSkyColor, Mathf.Pow(Value * 2, 2));
                    }
                    else
                    {
                        // A V above 1 makes the weight greater than 1, which is clamped, so the
                        // colour stays at night.
                        CurruntSkyColor = Color.Lerp(SunsetSkyColor, MoonSkyColor, Value * 2 - 1);
                    }
                    // Storing the colour lets ChangeBlack darken from it later. Each object in
                    // this group must carry a SpriteRenderer, because the colour is written
                    // without a check.
                    SkySpirtes[i].GetComponent<SpriteRenderer>().color = CurruntSkyColor;
                }
            }
        }

        //雲背景タグの色を変更する
        if (CloudSpirtes.Length > 0)
        {
            // Clouds, backgrounds, front filters, shadows and luminous filters follow the same
            // two-segment curve, each with its own palette.
            for (int i = 0; i < CloudSpirtes.Length; i++)
            {
                //this以下の要素なら
                if (CloudSpirtes[i].transform.IsChildOf(this.transform))
                {
                    if (Value < 0.5)
                    {
                        CurruntCloudColor = Color.Lerp(DayCloudColor, SunsetCloudColor, Mathf.Pow(Value * 2, 2));
                    }
                    else
                    {
                        CurruntCloudColor = Color.Lerp(SunsetCloudColor, MoonCloudColor, Value * 2 - 1);
                    }
                    CloudSpirtes[i].GetComponent<SpriteRenderer>().color = CurruntCloudColor;
                }
            }
        }

        //景色タグの色を変更する
        if (BackSpirtes.Length > 0)
        {
            for (int i = 0; i < BackSpirtes.Length; i++)
            {
                //this以下の要素なら
                if (BackSpirtes[i].transform.IsChildOf(this.transform))
                {
                    if (Value < 0.5)
                    {
                        CurruntBackColor = Color.Lerp(DayBackColor, SunsetBackColor, Mathf.Pow(Value * 2, 2));
                    }
                    else
                    {
                        CurruntBackColor = Color.Lerp(SunsetBackColor, MoonBackColor, Value * 2 - 1);
                    }
                    BackSpirtes[i].GetComponent<SpriteRenderer>().color = CurruntBackColor;
                }
            }
        }

        //景色フィルタータグの色を変更する
        if (EffectBackSpirtes.Length > 0)
        {
            for (int i = 0; i < EffectBackSpirtes.Length; i++)
            {
                if (EffectBackSpirtes[i].transform.IsChildOf(this.transform))
                {
                    if (Value < 0.5)
                    {
                        CurruntfBackColor = Color.Lerp(DayfBackColor, SunsetfBackColor, Mathf.Pow(Value * 2, 2));
                    }
                    else
                    {
                        CurruntfBackColor = Color.Lerp(SunsetfBackColor, MoonfBackColor, Value * 2 - 1);
                    }
                    EffectBackSpirtes[i].GetComponent<SpriteRenderer>().color = CurruntfBackColor;
                }
            }
        }

        //影タグの色を変更する
        if (ShadowSpirtes.Length > 0)
        {
            for (int i = 0; i < ShadowSpirtes.Length; i++)
            {
                if (ShadowSpirtes[i].transform.IsChildOf(this.transform))
                {
                    if (Value < 0.5)
                    {
                        // With the default colours, shadow alpha also changes, from 0.8 by day
                        // through 0.6 at sunset to 0.2 at night, so shadows fade as well as change
                        // tint.
                        CurruntShadowColor = Color.Lerp(DayShadowColor, SunsetShadowColor, Mathf.Pow(Value * 2, 2));
                    }
                    else
                    {
                        CurruntShadowColor = Color.Lerp(SunsetShadowColor, MoonShadowColor, Value * 2 - 1);
                    }
                    ShadowSpirtes[i].GetComponent<SpriteRenderer>().color = CurruntShadowColor;
                }
            }
        }

        //光源タグの色を変更する
        if (LightSpirtes.Length > 0)
        {
            for (int i = 0; i < LightSpirtes.Length; i++)
            {
                if (LightSpirtes[i].transform.IsChildOf(this.transform))
                {
                    // Night lights switch at 0.49, not 0.5, so they are already on for V in [0.49,
                    // 0.5). There Value*2-1 is negative, Color.Lerp clamps it to 0, and the sprite
                    // shows the plain sunset light colour.
                    if (Value < 0.49)
                    {
                        // A light object may carry a SpriteRenderer, a LensFlare, both or neither.
                        // Each one is checked before use, unlike the renderers in the other
                        // groups.
                        if (LightSpirtes[i].GetComponent<SpriteRenderer>())
                        {
                            LightSpirtes[i].GetComponent<SpriteRenderer>().enabled = false;
                        }
                        if (LightSpirtes[i].GetComponent<LensFlare>())
                        {
                            LightSpirtes[i].GetComponent<LensFlare>().enabled = false;
                        }
                    }
                    else
                    {
                        if (LightSpirtes[i].GetComponent<SpriteRenderer>())
                        {
                            LightSpirtes[i].GetComponent<SpriteRenderer>().enabled = true;
                            CurruntLightColor = Color.Lerp(SunsetLightColor, MoonLightColor, Value * 2 - 1);
                            LightSpirtes[i].GetComponent<SpriteRenderer>().color = CurruntLightColor;
                        }
                        if (LightSpirtes[i].GetComponent<LensFlare>())
                        {
                            LightSpirtes[i].GetComponent<LensFlare>().enabled = true;
                            // Flare brightness grows linearly with V: with lightPower 1 it is 0.49
                            // at the switch point and 1 at full night.
                            LightSpirtes[i].GetComponent<LensFlare>().brightness = Value * lightPower;
                        }
                    }
                }
            }
        }

        //光源フィルタータグの色を変更する
        if (HikariSpirtes.Length > 0)
        {
            for (int i = 0; i < HikariSpirtes.Length; i++)
            {
                if (HikariSpirtes[i].transform.IsChildOf(this.transform))
                {
                    if (Value < 0.5)
                    {
                        CurruntHikariColor = Color.Lerp(DayHikariColor, SunsetHikariColor, Mathf.Pow(Value * 2, 2));
                    }
                    else
                    {
                        CurruntHikariColor = Color.Lerp(SunsetHikariColor, MoonHikariColor, Value * 2 - 1);
                    }
                    HikariSpirtes[i].GetComponent<SpriteRenderer>().color = CurruntHikariColor;
                }
            }
        }
    }

    /// <summary>
    /// フェードイン関連
    /// 時間帯の背景を変える
    /// </summary>
    /// <param name="Value">値</param>
    void ChangeFadeIn(float Value)
    {
        //空背景タグの色を変更する
        if (SkySpirtes.Length > 0)
        {
            for (int i = 0; i < SkySpirtes.Length; i++)
            {
                //this以下の要素なら
                if (SkySpirtes[i].transform.IsChildOf(this.transform))
                {
                    // Here Value is fade progress, and timeValue only chooses the target palette:
                    // exactly 0 means day, anything up to 0.5 means sunset, and anything above
                    // means night. Intermediate time values snap to one of these three.
                    if (timeValue == 0)
                    {
                        // Lerping from cBlack, whose alpha is 0, raises alpha together with
                        // colour, so at Value 0.5 the default day sky is (0.5, 0.5, 0.5, 0.5).
                        CurruntSkyColor = Color.Lerp(cBlack, DaySkyColor, Value);
                    }
                    else if (timeValue <= 0.5f)
                    {
                        CurruntSkyColor = Color.Lerp(cBlack, SunsetSkyColor, Value);
                    }
                    else
                    {
                        CurruntSkyColor = Color.Lerp(cBlack, MoonSkyColor, Value);
                    }
                    SkySpirtes[i].GetComponent<SpriteRenderer>().color = CurruntSkyColor;
                }
            }
        }

        //雲背景タグの色を変更する
        if (CloudSpirtes.Length > 0)
        {
            for (int i = 0; i < CloudSpirtes.Length; i++)
            {
                //this以下の要素なら
                if (CloudSpirtes[i].transform.IsChildOf(this.transform))
                {
                    if (timeValue == 0)
                    {
                        CurruntCloudColor = Color.Lerp(cBlack, DayCloudColor, Value);
                    }
                    else if (timeValue <= 0.5f)
                    {
                        CurruntCloudColor = Color.Lerp(cBlack, SunsetCloudColor, Value);
                    }
                    else
                    {
                        CurruntCloudColor = Color.Lerp(cBlack, MoonCloudColor, Value);
                    }
                    CloudSpirtes[i].GetComponent<SpriteRenderer>().color = CurruntCloudColor;
                }
            }
        }

        //景色タグの色を変更する
        if (BackSpirtes.Length > 0)
        {
            for (int i = 0; i < BackSpirtes.Length; i++)
            {
                //this以下の要素なら
                if (BackSpirtes[i].transform.IsChildOf(this.transform))
                {
                    if (timeValue == 0)
                    {
                        // The background colour rises with Value squared, so at Value 0.5 it is
                        // only a quarter of the way from black.
                        CurruntBackColor = Color.Lerp(cBlack, DayBackColor, Mathf.Pow(Value, 2));
                    }
                    else if (timeValue <= 0.5f)
                    {
                        CurruntBackColor = Color.Lerp(cBlack, SunsetBackColor, Mathf.Pow(Value, 2));
                    }
                    else
                    {
                        CurruntBackColor = Color.Lerp(cBlack, MoonBackColor, Mathf.Pow(Value, 2));
                    }
                    // The lerped alpha is replaced. Clamp01(2*(Value+0.3)) is 0.6 at the first
                    // step and 1 from Value 0.2 on, so the background turns opaque while still
                    // dark, then brightens.
                    CurruntBackColor.a = Mathf.Clamp01(2 * (Value + 0.3f));
                    BackSpirtes[i].GetComponent<SpriteRenderer>().color = CurruntBackColor;
                }
            }
        }

        //景色フィルタータグの色を変更する
        if (EffectBackSpirtes.Length > 0)
        {
            for (int i = 0; i < EffectBackSpirtes.Length; i++)
            {
                if (EffectBackSpirtes[i].transform.IsChildOf(this.transform))
                {
                    if (timeValue == 0)
                    {
                        CurruntfBackColor = Color.Lerp(cBlack, DayfBackColor, Value);
                    }
                    else if (timeValue <= 0.5f)
                    {
                        CurruntfBackColor = Color.Lerp(cBlack, SunsetfBackColor, Value);
                    }
                    else
                    {
                        CurruntfBackColor = Color.Lerp(cBlack, MoonfBackColor, Value);
                    }
                    EffectBackSpirtes[i].GetComponent<SpriteRenderer>().color = CurruntfBackColor;
                }
            }
        }

        //影タグの色を変更する
        if (ShadowSpirtes.Length > 0)
        {
            for (int i = 0; i < ShadowSpirtes.Length; i++)
            {
                if (ShadowSpirtes[i].transform.IsChildOf(this.transform))
                {
                    if (timeValue == 0)
                    {
                        CurruntShadowColor = Color.Lerp(cBlack, DayShadowColor, Value);
                    }
                    else if (timeValue <= 0.5f)
                    {
                        CurruntShadowColor = Color.Lerp(cBlack, SunsetShadowColor, Value);
                    }
                    else
                    {
                        CurruntShadowColor = Color.Lerp(cBlack, MoonShadowColor, Value);
                    }
                    ShadowSpirtes[i].GetComponent<SpriteRenderer>().color = CurruntShadowColor;
                }
            }
        }

        //光源フィルタータグの色を変更する
        if (HikariSpirtes.Length > 0)
        {
            for (int i = 0; i < HikariSpirtes.Length; i++)
            {
                if (HikariSpirtes[i].transform.IsChildOf(this.transform))
                {
                    if (timeValue == 0)
                    {
                        CurruntHikariColor = Color.Lerp(cBlack, DayHikariColor, Value);
                    }
                    else if (timeValue <= 0.5f)
                    {
                        CurruntHikariColor = Color.Lerp(cBlack, SunsetHikariColor, Value);
                    }
                    else
                    {
                        CurruntHikariColor = Color.Lerp(cBlack, MoonHikariColor, Value);
                    }
                    HikariSpirtes[i].GetComponent<SpriteRenderer>().color = CurruntHikariColor;
                }
            }
        }

        //光源タグの色を変更する
        if (LightSpirtes.Length > 0)
        {
            for (int i = 0; i < LightSpirtes.Length; i++)
            {
                if (LightSpirtes[i].transform.IsChildOf(this.transform))
                {
                    // Lights stay off for the day slot and come on for both sunset and night,
                    // since 0.5 is not below 0.5f.
                    if (timeValue < 0.5f)
                    {
                        if (LightSpirtes[i].GetComponent<SpriteRenderer>())
                        {
                            LightSpirtes[i].GetComponent<SpriteRenderer>().enabled = false;
                        }
                        if (LightSpirtes[i].GetComponent<LensFlare>())
                        {
                            LightSpirtes[i].GetComponent<LensFlare>().enabled = false;
                        }
                    }
                    else
                    {
                        if (LightSpirtes[i].GetComponent<SpriteRenderer>())
                        {
                            LightSpirtes[i].GetComponent<SpriteRenderer>().enabled = true;
                            // Because of Value*2-1, the light stays transparent black during the
                            // first half of the fade (the negative weight is clamped), is half way
                            // at Value 0.75, and reaches MoonLightColor at Value 1. The target is
                            // the night light colour even for the sunset slot.
                            CurruntLightColor = Color.Lerp(cBlack, MoonLightColor, Value * 2 - 1);
                            LightSpirtes[i].GetComponent<SpriteRenderer>().color = CurruntLightColor;
                        }
                        if (LightSpirtes[i].GetComponent<LensFlare>())
                        {
                            LightSpirtes[i].GetComponent<LensFlare>().enabled = true;
                            // With lightPower 1, Value 0.75 gives brightness 0.5; for Value below
                            // 0.5 the product is negative.
                            LightSpirtes[i].GetComponent<LensFlare>().brightness = (Value * 2 - 1) * lightPower;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// (フェードアウト関連)
    /// </summary>
    void ChangeBlack(float Value)
    {
        // Each group blends from its recorded Currunt colour toward cBlack and writes the result
        // back. Repeated calls therefore compound, and they rely on ChangeLight or ChangeFadeIn
        // having set those fields first; until then the fields start as white.
        Color tmpColor;

        //景色タグの色を変更する
        if (BackSpirtes.Length > 0)
        {
            for (int i = 0; i < BackSpirtes.Length; i++)
            {
                //this以下の要素なら
                if (BackSpirtes[i].transform.IsChildOf(this.transform))
                {
                    tmpColor = CurruntBackColor;
                    CurruntBackColor = Color.Lerp(tmpColor, cBlack, Value);
                    // Background alpha does not come from the lerp. Clamp01(1.5*(1-Value)) stays 1
                    // until Value reaches 1/3, is 0.75 at 0.5 and reaches 0 at 1.
                    CurruntBackColor.a = Mathf.Clamp01(1.5f * (1 - Value));
                    BackSpirtes[i].GetComponent<SpriteRenderer>().color = CurruntBackColor;
                }
            }
        }

        //景色フィルタータグの色を変更する
        if (EffectBackSpirtes.Length > 0)
        {
            for (int i = 0; i < EffectBackSpirtes.Length; i++)
            {
                if (EffectBackSpirtes[i].transform.IsChildOf(this.transform))
                {
                    tmpColor = CurruntfBackColor;
                    // Front filters darken linearly, at the same rate per call as the background
                    // colour.
                    CurruntfBackColor = Color.Lerp(tmpColor, cBlack, Value);
                    EffectBackSpirtes[i].GetComponent<SpriteRenderer>().color = CurruntfBackColor;
                }
            }
        }

        //空背景タグの色を変更する
        if (SkySpirtes.Length > 0)
        {
            for (int i = 0; i < SkySpirtes.Length; i++)
            {
                //this以下の要素なら
                if (SkySpirtes[i].transform.IsChildOf(this.transform))
                {
                    tmpColor = CurruntSkyColor;
                    // Sky and cloud darken with Value squared, so early in the fade they trail the
                    // background: at Value 0.5 each call moves them 25% of the way to black,
                    // against 50% for the background.
                    CurruntSkyColor = Color.Lerp(tmpColor, cBlack, Mathf.Pow(Value, 2));
                    SkySpirtes[i].GetComponent<SpriteRenderer>().color = CurruntSkyColor;
                }
            }
        }

        //雲背景タグの色を変更する
        if (CloudSpirtes.Length > 0)
        {
            for (int i = 0; i < CloudSpirtes.Length; i++)
            {
                //this以下の要素なら
                if (CloudSpirtes[i].transform.IsChildOf(this.transform))
                {
                    tmpColor = CurruntCloudColor;
                    CurruntCloudColor = Color.Lerp(tmpColor, cBlack, Mathf.Pow(Value, 2));
                    CloudSpirtes[i].GetComponent<SpriteRenderer>().color = CurruntCloudColor;
                }
            }
        }


        //光源タグの色を黒くする
        if (LightSpirtes.Length > 0)
        {
            for (int i = 0; i < LightSpirtes.Length; i++)
            {
                if (LightSpirtes[i].transform.IsChildOf(this.transform))
                {
                    // Lights are switched off on the first call, even at Value 0, rather than
                    // dimmed step by step.
                    if (LightSpirtes[i].GetComponent<SpriteRenderer>())
                    {
                        LightSpirtes[i].GetComponent<SpriteRenderer>().enabled = false;
                    }
                    if (LightSpirtes[i].GetComponent<LensFlare>())
                    {
                        LightSpirtes[i].GetComponent<LensFlare>().enabled = false;
                    }
                }
            }
        }

        //影タグの色を変更する
        if (ShadowSpirtes.Length > 0)
        {
            for (int i = 0; i < ShadowSpirtes.Length; i++)
            {
                if (ShadowSpirtes[i].transform.IsChildOf(this.transform))
                {
                    tmpColor = CurruntShadowColor;
                    // Shadows and luminous filters darken linearly, like the front filters;
                    // lerping toward cBlack also takes their alpha toward 0.
                    CurruntShadowColor = Color.Lerp(tmpColor, cBlack, Value);
                    ShadowSpirtes[i].GetComponent<SpriteRenderer>().color = CurruntShadowColor;
                }
            }
        }

        //光源フィルタータグの色を変更する
        if (HikariSpirtes.Length > 0)
        {
            for (int i = 0; i < HikariSpirtes.Length; i++)
            {
                if (HikariSpirtes[i].transform.IsChildOf(this.transform))
                {
                    tmpColor = CurruntHikariColor;
                    CurruntHikariColor = Color.Lerp(tmpColor, cBlack, Value);
                    HikariSpirtes[i].GetComponent<SpriteRenderer>().color = CurruntHikariColor;
                }
            }
        }
    }
}
