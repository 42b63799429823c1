/*
 * Plays all game sound from a single persistent instance. It subscribes to a long list of event
 * types, and OnEvent maps each one to a clip index on a dedicated AudioSource, either directly or
 * through the small Ps_ helpers that set clip, pitch and start delay. Combat sounds follow the
 * current ability read from the game manager, or the first ability of the menu's sample character.
 * Scene music is chosen by CheckScene, which runs once from Start and again whenever a later scene
 * brings a duplicate copy whose Awake hands control back to the kept instance. In the Fight scene
 * a coroutine keeps picking new battle tracks until the scene changes.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.SceneManagement;


public class DALVIVAN_AudioManager : MonoBehaviour, IListener
{
    /// <summary>
    /// Shot clips are indexed by OnEvent in groups: 0-2 small, 3-5 machine gun, 6-8 big and 9-10
    /// huge, so the array needs at least 11 entries.
    /// </summary>
    public AudioClip[] guns_ac;
    public AudioSource guns_As;

    /// <summary>
    /// Indexed 0 to 4 by OnEvent; Ps_Special raises the pitch only for index 1.
    /// </summary>
    public AudioClip[] special_ac;
    public AudioSource special_As;

    /// <summary>
    /// Plays whatever clip it already holds; only its pitch is changed here, to a random value
    /// between 0.95 and 1.05 per explosion.
    /// </summary>
    public AudioSource explosions;

    /// <summary>
    /// Only entry 0 is read, by Ps_Zoom.
    /// </summary>
    public AudioClip[] zoom_ac;
    public AudioSource zoom_As;

    /// <summary>
    /// Indices 0-2 go with melee attacks and 3-5 with thrown or bomb attacks, so at least six clips
    /// are needed.
    /// </summary>
    public AudioClip[] woosh_ac;
    public AudioSource woosh_As;

    public AudioSource hit_As;

    /// <summary>
    /// Grouped like woosh_ac, with 0-2 for melee and 3-5 for throws and bombs; every woosh played
    /// by OnEvent is paired with a hit from the same group.
    /// </summary>
    public AudioClip[] hit_ac;

    public AudioSource status; //puede ser negativo, positivo o neutro

    public AudioSource bombHit_As;

    /// <summary>
    /// stun_As and ambience_As play the clips they already hold; ambience starts on entering Fight
    /// and is stopped by PlayMenuMusic or by the Rewards scene.
    /// </summary>
    public AudioSource stun_As;
    public AudioSource ambience_As;

    /// <summary>
    /// The highest index read is 14, so at least 15 clips are needed. ui_As plays the main click or
    /// reward sound, and ui_As_Aux plays a second layer (always index 8) at the same time, so the
    /// two can sound together.
    /// </summary>
    public AudioClip[] ui_ac;
    public AudioSource ui_As;
    public AudioSource ui_As_Aux;

    /// <summary>
    /// Indices read: 0 on entering Fight, 1 on Rewards, 3-5 as battle tracks, 7 as the menu loop,
    /// and 8 and 9 as level-up and unlock stingers, so at least 10 clips are needed. music_As_A
    /// carries all music; music_As_B is only ever stopped here.
    /// </summary>
    public AudioClip[] music_ac;
    public AudioSource music_As_A;
    public AudioSource music_As_B;

    /// <summary>
    /// stinger_As plays only clip 0 on entering Fight; stinger_As_Aux plays the other one-shot
    /// stingers on their own source, so they sound over the music without replacing it.
    /// </summary>
    public AudioSource stinger_As;
    public AudioSource stinger_As_Aux;

    /// <summary>
    /// Set true on entering Fight and false on LevelFailed or Rewards.
    /// </summary>
    bool isonBattle = false;

    /// <summary>
    ///  SINGLETON 
    /// </summary>
    private static DALVIVAN_AudioManager instance = null;

    public static DALVIVAN_AudioManager Instance { get { return instance; } }

    //// FIN SECCION SINGLETON ////
    private void Awake()
    {
        // The first copy to wake becomes the instance and survives scene loads, which lets music
        // keep playing from one menu scene to the next.
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {         
            // A later copy arrives with each scene that contains one. The kept instance re-reads
            // the scene name here, and DestroyImmediate(this) removes only the duplicate
            // component, not its GameObject, so the duplicate never reaches Start and never
            // registers for events a second time.
            instance.CheckScene();
            DestroyImmediate(this);
            return;
        }
    }


    /// <summary>
    /// Pitch is re-randomised to 0.95-1.05 on every call. Clip and pitch are always overwritten,
    /// but playback starts only if the source is idle, so a shot requested while another is still
    /// sounding does not restart it.
    /// </summary>
    void Ps_RangedAtack(int id,float timedelay)
    {
        
        guns_As.pitch = Random.Range(0.95f, 1.05f);
        Debug.Log("el disparo es " + id);
        guns_As.clip = guns_ac[id];
        if (!guns_As.isPlaying)
        {
            guns_As.PlayDelayed(timedelay);
        }
    }

    /// <summary>
    /// id 1 (the HEAL layer) plays at pitch 1.4. Every other id resets the pitch to 1, because the
    /// source otherwise keeps the last pitch it was given.
    /// </summary>
    void Ps_Special(int id,float timedelay)
    {
        if (id == 1)
        {
            special_As.pitch = 1.4f;
        }
        else
        {
            special_As.pitch = 1;
        }

        special_As.clip = special_ac[id];
        special_As.PlayDelayed(timedelay);
    }

    /// <summary>
    /// Runs at the start of every special attack, with a random pitch between 0.8 and 1.2.
    /// </summary>
    void Ps_Zoom(float timedelay)
    {
        zoom_As.pitch = Random.Range(0.8f, 1.2f);
        zoom_As.clip = zoom_ac[0];
        zoom_As.PlayDelayed(timedelay);
    }

    /// <summary>
    /// The caller supplies the pitch: 1.2-1.4 for melee swings and 0.8-1.0 for throws and bombs.
    /// </summary>
    void Ps_Woosh(int id,float timedelay,float pitch)
    {
        woosh_As.pitch = pitch;
        woosh_As.clip = woosh_ac[id];
        woosh_As.PlayDelayed(timedelay);
    }

    /// <summary>
    /// Callers give the hit a slightly longer delay than its paired woosh (for example 0.1 s after
    /// a 0.09 s woosh), so the hit sounds just after the woosh.
    /// </summary>
    void Ps_hit(int id,float timedelay)
    {
        hit_As.clip =  hit_ac[id];
        hit_As.PlayDelayed(timedelay);
    }

    /// <summary>
    /// Checks once per frame while the active scene is Fight. Because CheckScene turns looping off,
    /// each battle track ends, and on the next frame another of clips 3-5 is picked (the int form
    /// of Random.Range excludes 6). Since it runs on the persistent object, it ends on the first
    /// frame after the scene name changes.
    /// </summary>
    IEnumerator CheckBoss()
    {
        while (SceneManager.GetActiveScene().name == "Fight")
        {
            if (!music_As_A.isPlaying)
            {
                music_As_A.clip = music_ac[Random.Range(3, 6)];
                music_As_A.Play();
            }
            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// Registers for every event type that OnEvent handles, then runs CheckScene for the scene this
    /// instance was created in; later scenes are handled through Awake.
    /// DALVIVAN_EventManager.Instance must already exist when this runs.
    /// </summary>
    void Start()
    {
        DALVIVAN_EventManager.Instance.AddListener(EVENT_TYPE.ON_SPECIAL_ATTACK,this);
        DALVIVAN_EventManager.Instance.AddListener(EVENT_TYPE.ON_ABILITY_EXECUTE, this);
        DALVIVAN_EventManager.Instance.AddListener(EVENT_TYPE.CHARACTER_IA_HABILITY_EXECUTE, this); 
        DALVIVAN_EventManager.Instance.AddListener(EVENT_TYPE.ON_CHARACTER_EXPLODES, this);
        DALVIVAN_EventManager.Instance.AddListener(EVENT_TYPE.ON_BUFF_POSITIVE, this);
        DALVIVAN_EventManager.Instance.AddListener(EVENT_TYPE.ON_BUFF_NEGATIVE, this);
        DALVIVAN_EventManager.Instance.AddListener(EVENT_TYPE.ON_BUFF_STUN, this);
        DALVIVAN_EventManager.Instance.AddListener(EVENT_TYPE.ON_BUFF_GENERIC, this);
        DALVIVAN_EventManager.Instance.AddListener(EVENT_TYPE.ON_COUNTER_ATTACK, this);
        DALVIVAN_EventManager.Instance.AddListener(EVENT_TYPE.ON_SCOPE_ACTIVATED, this);
        DALVIVAN_EventManager.Instance.AddListener(EVENT_TYPE.PREPARE_FOR_NEXT_WAVE, this);
        DALVIVAN_EventManager.Instance.AddListener(EVENT_TYPE.ON_END_FIGHT, this);
        DALVIVAN_EventManager.Instance.AddListener(EVENT_TYPE.ON_REWARDS_STAR, this);
        DALVIVAN_EventManager.Instance.AddListener(EVENT_TYPE.ON_REWARDS_CHARACTER_FRAME, this);
        DALVIVAN_EventManager.Instance.AddListener(EVENT_TYPE.ON_REWARDS_CHARACTER_FRAME_LEVEL_UP, this);
        DALVIVAN_EventManager.Instance.AddListener(EVENT_TYPE.ON_REWARDS_RESOURCE, this);
        DALVIVAN_EventManager.Instance.AddListener(EVENT_TYPE.ON_REWARDS_FRAGMENTS, this);
        DALVIVAN_EventManager.Instance.AddListener(EVENT_TYPE.ON_REWARDS_EXP, this);
        DALVIVAN_EventManager.Instance.AddListener(EVENT_TYPE.ON_COUNTER_SOFTCOIN, this);
        DALVIVAN_EventManager.Instance.AddListener(EVENT_TYPE.ON_COUNTER_HARDCOIN, this);
        DALVIVAN_EventManager.Instance.AddListener(EVENT_TYPE.ON_COUNTER_OBJECT, this);
        DALVIVAN_EventManager.Instance.AddListener(EVENT_TYPE.ON_COUNTER_FRAGMENT, this);
        DALVIVAN_EventManager.Instance.AddListener(EVENT_TYPE.ON_COUNTER_EXP, this);
        DALVIVAN_EventManager.Instance.AddListener(EVENT_TYPE.ON_BUFF_BLEED_IN, this);
        DALVIVAN_EventManager.Instance.AddListener(EVENT_TYPE.ON_BUFF_BLEED_OUT, this);
        DALVIVAN_EventManager.Instance.AddListener(EVENT_TYPE.ON_LEVEL_UP, this);
        DALVIVAN_EventManager.Instance.AddListener(EVENT_TYPE.ON_FIGHT_LOSE, this);
        DALVIVAN_EventManager.Instance.AddListener(EVENT_TYPE.ON_CHARACTER_UNLOCK, this);
        DALVIVAN_EventManager.Instance.AddListener(EVENT_TYPE.ON_ANIMATION_IMPROVE_STAR, this);
        DALVIVAN_EventManager.Instance.AddListener(EVENT_TYPE.ON_CLICK_CLAIM, this);
        DALVIVAN_EventManager.Instance.AddListener(EVENT_TYPE.ON_BUY_SOFTCOIN, this);
        DALVIVAN_EventManager.Instance.AddListener(EVENT_TYPE.ON_BUY_HARDCOIN, this);
        DALVIVAN_EventManager.Instance.AddListener(EVENT_TYPE.ON_BUY_FUEL, this);
        DALVIVAN_EventManager.Instance.AddListener(EVENT_TYPE.ON_BUY_CHARACTER_BRONZE, this);
        DALVIVAN_EventManager.Instance.AddListener(EVENT_TYPE.ON_BUY_CHARACTER_SILVER, this);
        DALVIVAN_EventManager.Instance.AddListener(EVENT_TYPE.ON_BUY_CHARACTER_GOLD, this);
        DALVIVAN_EventManager.Instance.AddListener(EVENT_TYPE.ON_BUY_VAULT_BRONZE, this);
        DALVIVAN_EventManager.Instance.AddListener(EVENT_TYPE.ON_BUY_VAULT_SILVER, this);
        DALVIVAN_EventManager.Instance.AddListener(EVENT_TYPE.ON_BUY_VAULT_GOLD, this);
        DALVIVAN_EventManager.Instance.AddListener(EVENT_TYPE.ON_OPEN_VAULT, this);
        DALVIVAN_EventManager.Instance.AddListener(EVENT_TYPE.CLICK_CHARACTER_SAMPLE_MENU, this);
        DALVIVAN_EventManager.Instance.AddListener(EVENT_TYPE.ON_CLICK_MAIN_BAR, this);
        DALVIVAN_EventManager.Instance.AddListener(EVENT_TYPE.ON_CLICK_BUTTON_GENERIC, this);
        DALVIVAN_EventManager.Instance.AddListener(EVENT_TYPE.ON_CLICK_BACK, this);
        DALVIVAN_EventManager.Instance.AddListener(EVENT_TYPE.ON_CLICK_ARROW, this);
        DALVIVAN_EventManager.Instance.AddListener(EVENT_TYPE.ON_CLICK_LEVEL, this);
        DALVIVAN_EventManager.Instance.AddListener(EVENT_TYPE.ON_CLICK_START_LEVEL, this);
        DALVIVAN_EventManager.Instance.AddListener(EVENT_TYPE.ON_CLICK_PARTY_ADD_CHARACTER, this);
        DALVIVAN_EventManager.Instance.AddListener(EVENT_TYPE.ON_CLICK_PARTY_REMOVE_CHARACTER, this);
        DALVIVAN_EventManager.Instance.AddListener(EVENT_TYPE.ON_CLICK_ABILITY, this);
        DALVIVAN_EventManager.Instance.AddListener(EVENT_TYPE.ON_CLICK_CHARACTER_TAB, this);
        DALVIVAN_EventManager.Instance.AddListener(EVENT_TYPE.ON_ANIMATION_IMPROVE_SUBRARITY, this);
        DALVIVAN_EventManager.Instance.AddListener(EVENT_TYPE.ON_ANIMATION_UNLOCK_ABILITY, this);
        DALVIVAN_EventManager.Instance.AddListener(EVENT_TYPE.ON_ANIMATION_IMPROVE_ABILITY, this);
        DALVIVAN_EventManager.Instance.AddListener(EVENT_TYPE.ON_CLICK_BUY, this);
        DALVIVAN_EventManager.Instance.AddListener(EVENT_TYPE.ON_CHARACTER_LEVEL_UP, this);

        CheckScene();
    }
    /// <summary>
    /// Plays the sound for one event type. Types with empty cases, and any type not in the switch,
    /// stay silent; Sender and Param are not read.
    /// </summary>
    public void OnEvent(EVENT_TYPE Event_Type, Component Sender, Object Param = null)
    {        
        switch (Event_Type)
        {
            case EVENT_TYPE.ON_BUFF_GENERIC:
                status.Play();
                break;

            case EVENT_TYPE.ON_BUFF_POSITIVE:
                status.Play();
                break;

            case EVENT_TYPE.ON_BUFF_NEGATIVE:
                status.Play();
                break;

            case EVENT_TYPE.ON_BUFF_STUN:
                stun_As.Play();
                break;

            case EVENT_TYPE.ON_CHARACTER_EXPLODES:
                explosions.pitch = Random.Range(0.95f, 1.05f);
                explosions.Play();
                break;

            case EVENT_TYPE.ON_SCOPE_ACTIVATED:
                
                break;

            // Every special attack plays the zoom. Only abilities whose Tier is not 0 add more
            // sound here, chosen by FXToUse; TORPEDO gets the zoom alone.
            case EVENT_TYPE.ON_SPECIAL_ATTACK:
                Ps_Zoom(0);
                if (DALVIVAN_GameManager.Instance.GetActualHability().Tier != 0)
                {
                    switch (DALVIVAN_GameManager.Instance.GetActualHability().FXToUse)
                    {
                        case Hability.FX.HEAL:
                            Ps_Special(1, 0.05f);
                            break;
                        case Hability.FX.BUFF:
                            Ps_Special(0, 0.05f);
                            break;
                        case Hability.FX.TORPEDO:
                            break;
                        case Hability.FX.EXPLOSION:
                            Ps_Woosh(Random.Range(3,6), 0.09f, Random.Range(0.8f, 1f));
                            Ps_hit(Random.Range(3,6), 0.1f);
                            break;
                        case Hability.FX.BLEED_BOMB:

                            Ps_Woosh(Random.Range(3, 6), 0.09f, Random.Range(0.8f, 1f));
                            Ps_hit(Random.Range(3, 6), 0.1f);
                            break;
                        // Example: BIG_SHOT plays gun clip 6, 7 or 8 at once and special clip 3
                        // after 0.129 s.
                        case Hability.FX.BIG_SHOT:
                            Ps_Special(3, 0.129f);
                            Ps_RangedAtack(Random.Range(6,9), 0);
                            break;
                        case Hability.FX.SMALL_SHOT:
                            Ps_RangedAtack(Random.Range(0, 3), 0);
                            Ps_Special(2, 0.043f);
                            break;
                        case Hability.FX.TNT:
                            Ps_Woosh(Random.Range(3, 6), 0.09f, Random.Range(0.8f, 1f));
                            Ps_hit(Random.Range(3, 6), 0.1f);
                            break;
                        case Hability.FX.SKULL_BOMB:
                            Ps_Woosh(Random.Range(3, 6), 0.09f, Random.Range(0.8f, 1f));
                            Ps_hit(Random.Range(3, 6), 0.1f);
                            break;
                        case Hability.FX.MACHINE_GUN:
                            Ps_RangedAtack(Random.Range(3, 6), 0);
                            Ps_Special(4,0.043f);
                            break;
                        case Hability.FX.OBUS:
                            Ps_RangedAtack(Random.Range(9, 11), 0);
                            break;
                        case Hability.FX.NONE:
                        // NONE falls through to MELEE: a high-pitched melee woosh at once, then a
                        // melee hit 0.1 s later.
                        case Hability.FX.MELEE:
                            Ps_Woosh(Random.Range(0, 3), 0, Random.Range(1.2f, 1.4f));
                            Ps_hit(Random.Range(0, 3), 0.1f);
                            break;
                        case Hability.FX.STUN_BOMB:

                            Ps_Woosh(Random.Range(3, 6), 0.09f, Random.Range(0.8f, 1f));
                            Ps_hit(Random.Range(3, 6), 0.1f);
                            break;
                    }
                }
               
                break;
            // Player and AI abilities share this case. Only Tier 0 abilities sound here, and only
            // those with Tier other than 0 get FX sounds on ON_SPECIAL_ATTACK, so each ability
            // takes its attack sound from just one of the two cases.
            case EVENT_TYPE.ON_ABILITY_EXECUTE:
            case EVENT_TYPE.CHARACTER_IA_HABILITY_EXECUTE:
                if (DALVIVAN_GameManager.Instance.GetActualHability().Tier == 0)
                {
                    switch (DALVIVAN_GameManager.Instance.GetActualHability().H1_FX)
                    {
                        case Hability.H1_FX_TYPE.RANGED_SMALL:
                            Ps_RangedAtack(Random.Range(0, 3), 0);
                            break;
                        case Hability.H1_FX_TYPE.RANGED_MACHINEGUN:
                            Ps_RangedAtack(Random.Range(3, 6), 0);
                            break;
                        case Hability.H1_FX_TYPE.RANGED_BIG:
                            Ps_RangedAtack(Random.Range(6, 9), 0);
                            break;
                        case Hability.H1_FX_TYPE.RANGED_HUGE:
                            Ps_RangedAtack(Random.Range(9,11), 0);
                            break;
                        case Hability.H1_FX_TYPE.RANGED_THROW:
                            Ps_Woosh(Random.Range(3, 6), 0.09f, Random.Range(0.8f, 1f));
                            Ps_hit(Random.Range(3, 6), 0.1f);
                            break;
                        case Hability.H1_FX_TYPE.NONE:
                        // MELEE_FAST delays the woosh by 0.04 s, while MELEE_MEDIUM and MELEE_BIG
                        // play it at once. MELEE_BIG differs from MEDIUM only in its 0.1 s hit
                        // delay instead of 0.075 s.
                        case Hability.H1_FX_TYPE.MELEE_FAST:
                            Ps_Woosh(Random.Range(0, 3), 0.04f, Random.Range(1.2f, 1.4f));
                            Ps_hit(Random.Range(0, 3), 0.075f);
                            break;
                        case Hability.H1_FX_TYPE.MELEE_MEDIUM:
                            Ps_Woosh(Random.Range(0, 3), 0, Random.Range(1.2f, 1.4f));
                            Ps_hit(Random.Range(0, 3), 0.075f);
                            break;
                        case Hability.H1_FX_TYPE.MELEE_BIG:
                            Ps_Woosh(Random.Range(0, 3), 0, Random.Range(1.2f, 1.4f));
                            Ps_hit(Random.Range(0, 3), 0.1f);
                            break;
                    }
                }
                break;
            // Repeats the Tier 0 table above for the first ability of the menu's sample character,
            // so a change to one table needs the same change here.
            case EVENT_TYPE.CLICK_CHARACTER_SAMPLE_MENU:
                switch (DALVIVAN_MainMenuCharacterLoader.Instance.character.Habilities[0].H1_FX)
                {
                    case Hability.H1_FX_TYPE.RANGED_SMALL:
                        Ps_RangedAtack(Random.Range(0, 3), 0);
                        break;
                    case Hability.H1_FX_TYPE.RANGED_MACHINEGUN:
                        Ps_RangedAtack(Random.Range(3, 6), 0);
                        break;
                    case Hability.H1_FX_TYPE.RANGED_BIG:
                        Ps_RangedAtack(Random.Range(6, 9), 0);
                        break;
                    case Hability.H1_FX_TYPE.RANGED_HUGE:
                        Ps_RangedAtack(Random.Range(9, 11), 0);
                        break;
                    case Hability.H1_FX_TYPE.RANGED_THROW:
                        Ps_Woosh(Random.Range(3, 6), 0.09f, Random.Range(0.8f, 1f));
                        Ps_hit(Random.Range(3, 6), 0.1f);
                        break;
                    case Hability.H1_FX_TYPE.NONE:
                    case Hability.H1_FX_TYPE.MELEE_FAST:
                        Ps_Woosh(Random.Range(0, 3), 0.04f, Random.Range(1.2f, 1.4f));
                        Ps_hit(Random.Range(0, 3), 0.075f);
                        break;
                    case Hability.H1_FX_TYPE.MELEE_MEDIUM:
                        Ps_Woosh(Random.Range(0, 3), 0, Random.Range(1.2f, 1.4f));
                        Ps_hit(Random.Range(0, 3), 0.075f);
                        break;
                    case Hability.H1_FX_TYPE.MELEE_BIG:
                        Ps_Woosh(Random.Range(0, 3), 0, Random.Range(1.2f, 1.4f));
                        Ps_hit(Random.Range(0, 3), 0.1f);
                        break;
                }
                break;

            // All single-clip UI cases share ui_As, so a new click replaces any clip still
            // sounding there. Index 4 is the common click; 8 is shared by generic buttons and
            // adding a party member, and 9 by back and removing one.
            case EVENT_TYPE.ON_CLICK_MAIN_BAR:
                ui_As.clip = ui_ac[4];
                ui_As.Play();
                break;

            case EVENT_TYPE.ON_CLICK_BUTTON_GENERIC:
                ui_As.clip = ui_ac[8];
                ui_As.Play();
                break;

            case EVENT_TYPE.ON_CLICK_BACK:
                ui_As.clip = ui_ac[9];
                ui_As.Play();
                break;

            case EVENT_TYPE.ON_CLICK_ARROW:
                ui_As.clip = ui_ac[4];
                ui_As.Play();
                break;

            case EVENT_TYPE.ON_CLICK_LEVEL:
                ui_As.clip = ui_ac[4];
                ui_As.Play();
                break;

            case EVENT_TYPE.ON_CLICK_START_LEVEL:
                ui_As.clip = ui_ac[4];
                ui_As.Play();
                break;

            case EVENT_TYPE.ON_CLICK_BUY:
                ui_As.clip = ui_ac[4];
                ui_As.Play();
                break;

            case EVENT_TYPE.ON_CLICK_PARTY_ADD_CHARACTER:
                ui_As.clip = ui_ac[8];
                ui_As.Play();
                break;

            case EVENT_TYPE.ON_CLICK_PARTY_REMOVE_CHARACTER:
                ui_As.clip = ui_ac[9];
                ui_As.Play();
                break;

            case EVENT_TYPE.ON_CLICK_ABILITY:
                ui_As.clip = ui_ac[4];
                ui_As.Play();
                break;

            case EVENT_TYPE.ON_CLICK_CHARACTER_TAB:
                ui_As.clip = ui_ac[4];
                ui_As.Play();
                break;

            // A two-layer sound: ui_ac[8] on the auxiliary source plus the event's own clip on
            // ui_As, both started in the same call.
            case EVENT_TYPE.ON_CHARACTER_LEVEL_UP:
                ui_As_Aux.clip = ui_ac[8];
                ui_As_Aux.Play();
                ui_As.clip = ui_ac[6];
                ui_As.Play();
                break;

            case EVENT_TYPE.ON_ANIMATION_IMPROVE_SUBRARITY:
                ui_As.clip = ui_ac[7];
                ui_As.Play();
                break;

            case EVENT_TYPE.ON_ANIMATION_UNLOCK_ABILITY:
                ui_As.clip = ui_ac[5];
                ui_As.Play();
                break;

            case EVENT_TYPE.ON_ANIMATION_IMPROVE_ABILITY:

                ui_As_Aux.clip = ui_ac[8];
                ui_As_Aux.Play();
                ui_As.clip = ui_ac[5];
                ui_As.Play();
                break;

            case EVENT_TYPE.ON_REWARDS_STAR:
                ui_As.clip = ui_ac[0];
                ui_As.Play();
                break;
            // Reuses the status source with whatever clip it holds, the same source the buff
            // events play.
            case EVENT_TYPE.ON_REWARDS_CHARACTER_FRAME:
                status.Play();
                break;
            case EVENT_TYPE.ON_REWARDS_CHARACTER_FRAME_LEVEL_UP:
                break;
            case EVENT_TYPE.ON_REWARDS_RESOURCE:
                ui_As.clip = ui_ac[1];
                ui_As.Play();
                break;
            case EVENT_TYPE.ON_REWARDS_FRAGMENTS:
                break;
            case EVENT_TYPE.ON_REWARDS_EXP:
                break;
            case EVENT_TYPE.ON_COUNTER_SOFTCOIN:
                break;
            case EVENT_TYPE.ON_COUNTER_HARDCOIN:
                break;
            case EVENT_TYPE.ON_COUNTER_OBJECT:
                break;
            case EVENT_TYPE.ON_COUNTER_FRAGMENT:
                break;
            case EVENT_TYPE.ON_COUNTER_EXP:
                ui_As.clip = ui_ac[3];
                ui_As.Play();
                break;
            case EVENT_TYPE.ON_BUFF_BLEED_IN:
                break;
            case EVENT_TYPE.ON_BUFF_BLEED_OUT:
                break;

            // Stingers go on stinger_As_Aux, so they sound over music_As_A without stopping it.
            case EVENT_TYPE.ON_LEVEL_UP:
                stinger_As_Aux.clip = music_ac[8];
                stinger_As_Aux.Play();
                break;

            case EVENT_TYPE.ON_FIGHT_LOSE:
                break;

            case EVENT_TYPE.ON_CHARACTER_UNLOCK:
                stinger_As_Aux.clip = music_ac[9];
                stinger_As_Aux.Play();
                break;


            // The star sound starts 0.6 s after the event rather than at once.
            case EVENT_TYPE.ON_ANIMATION_IMPROVE_STAR:
                ui_As.clip = ui_ac[0];
                ui_As.PlayDelayed(0.6f);
                break;

            case EVENT_TYPE.ON_CLICK_CLAIM:

                ui_As.clip = ui_ac[5];
                ui_As.Play();
                break;



            case EVENT_TYPE.ON_BUY_SOFTCOIN:
                ui_As_Aux.clip = ui_ac[8];
                ui_As_Aux.Play();
                ui_As.clip = ui_ac[14];
                ui_As.Play();

                break;

            case EVENT_TYPE.ON_BUY_HARDCOIN:
                ui_As_Aux.clip = ui_ac[8];
                ui_As_Aux.Play();
                ui_As.clip = ui_ac[13];
                ui_As.Play();
                break;

            case EVENT_TYPE.ON_BUY_FUEL:
                ui_As_Aux.clip = ui_ac[8];
                ui_As_Aux.Play();
                ui_As.clip = ui_ac[12];
                ui_As.Play();
                break;

            // All three character purchases play the same sounds. The unlock stinger (music_ac[9])
            // starts 1.5 s after the two UI layers.
            case EVENT_TYPE.ON_BUY_CHARACTER_BRONZE:
                ui_As_Aux.clip = ui_ac[8];
                ui_As_Aux.Play();
                stinger_As_Aux.clip = music_ac[9];
                ui_As.clip = ui_ac[11];
                ui_As.Play();
                stinger_As_Aux.PlayDelayed(1.5f);
                break;

            case EVENT_TYPE.ON_BUY_CHARACTER_SILVER:
                ui_As_Aux.clip = ui_ac[8];
                ui_As_Aux.Play();
                stinger_As_Aux.clip = music_ac[9];
                ui_As.clip = ui_ac[11];
                ui_As.Play();
                stinger_As_Aux.PlayDelayed(1.5f);
                break;
            case EVENT_TYPE.ON_BUY_CHARACTER_GOLD:
                stinger_As_Aux.clip = music_ac[9];
                ui_As_Aux.clip = ui_ac[8];
                ui_As_Aux.Play();
                ui_As.clip = ui_ac[11];
                ui_As.Play();
                stinger_As_Aux.PlayDelayed(1.5f);
                break;
          
            case EVENT_TYPE.ON_OPEN_VAULT:
                ui_As_Aux.clip = ui_ac[8];
                ui_As_Aux.Play();
                ui_As.clip = ui_ac[10];
                ui_As.Play();
            break;
        }
    }

    /// <summary>
    /// Chooses music by the active scene name. DailyRewards, Loading and any name not listed leave
    /// whatever is playing untouched.
    /// </summary>
    void CheckScene()
    {

        switch (SceneManager.GetActiveScene().name)
        {
            // Entering Fight starts the track-picking coroutine and the ambience, and turns
            // looping off so that CheckBoss can chain tracks. Clip 0 plays on stinger_As at once,
            // and the first battle track starts after 2.138 s.
            case ("Fight"):
                isonBattle = true;
                StartCoroutine(CheckBoss());
                ambience_As.Play();
                music_As_A.loop = false;
                stinger_As.clip = music_ac[0];
                stinger_As.Play();
                music_As_A.clip = music_ac[Random.Range(3,6)];
                music_As_A.PlayDelayed(2.138f);
                break;
            case ("CharacterProfile"):
                PlayMenuMusic();
                break;
            case ("Characters"):
                PlayMenuMusic();
                break;
            case ("DailyRewards"):
                break;
            case ("LevelFailed"):
                PlayMenuMusic();
                isonBattle = false;
                break;
            case ("Loading"):
                break;
            case ("MainMenu"):
                PlayMenuMusic();
                break;
            case ("Map"):
                PlayMenuMusic();
                break;
            case ("PartySelection"):
                PlayMenuMusic();
                break;
            // Rewards silences ambience and both music sources and plays music_ac[1] as a stinger.
            // The next menu scene brings the menu loop back through PlayMenuMusic.
            case ("Rewards"):
                isonBattle = false;
                ambience_As.Stop();
                music_As_A.Stop();
                music_As_B.Stop();
                stinger_As_Aux.clip = music_ac[1];
                stinger_As_Aux.Play();
                break;
            case ("SearchItems"):
                PlayMenuMusic();
                break;
            case ("Shop"):
                PlayMenuMusic();
                break;

            case ("UnlockedCharacter"):
                PlayMenuMusic();
                break;
            case ("WorldSelection"):
                PlayMenuMusic();
                break;

        }

    }

    /// <summary>
    /// Stops the battle ambience, and restarts menu music only when another clip is loaded or
    /// nothing is playing, so moving between menu scenes does not restart the track.
    /// </summary>
    void PlayMenuMusic()
    {
        ambience_As.Stop();
        // Example, Map to Shop while clip 7 is playing: both tests are false, so the track keeps
        // going. Fight to LevelFailed: the clip is a battle track, so music restarts on clip 7
        // with looping switched back on.
        if(!(music_As_A.clip == music_ac[7]) || !music_As_A.isPlaying)
        {
            music_As_A.Stop();
            music_As_A.clip = music_ac[7];
            music_As_A.loop = true;
            music_As_A.Play();
        }
       
    }
}
