/*
 * Holds audio clips in a static array indexed by SoundType and plays them. SetAudioClip must run
 * first to fill SoundGroup from Resources. After that, one shared looping background source and
 * per-object one-shot effect sources take their volume from UserData.GameData. BG_SOUND and
 * EFFECT_SOUND are written as 1.0 or 0.0 only when Save is true.
 */
using UnityEngine;

public class SoundManagerSc : MonoBehaviour
{
    /// <summary>
    /// The array is sized by NONE's value, 8, so each real SoundType from ATTACK (0) to DAMAGE (7)
    /// has a slot and NONE is not a valid index.
    /// </summary>
    public static AudioClip[] SoundGroup = new AudioClip[(int)SoundType.NONE];
    public static GameObject Sound_Object = null;
    public static GameObject Effect_Object = null;

    /// <summary>
    /// 사운드 객체 생성
    /// </summary>
    public static void SetAudioClip()
    {
		SoundGroup[ ( int )SoundType.ATTACK					]	=	Resources.Load("Sounds/attack",							typeof(AudioClip)) as AudioClip;
		SoundGroup[ ( int )SoundType.BUTTON					]	=	Resources.Load("Sounds/Button",							typeof(AudioClip)) as AudioClip;
		SoundGroup[ ( int )SoundType.DRAGON_BGM				]	=	Resources.Load("Sounds/Cataclysmic_Molten_Core",		typeof(AudioClip)) as AudioClip;
		SoundGroup[ ( int )SoundType.WAITING_ROOM_BGM		]	=	Resources.Load("Sounds/waiting_room_BGM",				typeof(AudioClip)) as AudioClip;
		SoundGroup[ ( int )SoundType.SPECIAL_BGM			]	=	Resources.Load("Sounds/special_tv_bgm",					typeof(AudioClip)) as AudioClip;
		SoundGroup[ ( int )SoundType.OFFENCE_BGM			]	=	Resources.Load("Sounds/offense_bgm",					typeof(AudioClip)) as AudioClip;
		SoundGroup[ ( int )SoundType.WALK					]	=	Resources.Load("Sounds/walk",							typeof(AudioClip)) as AudioClip;
		SoundGroup[ ( int )SoundType.DAMAGE					]	=	Resources.Load("Sounds/Hit_08",							typeof(AudioClip)) as AudioClip;
    }

    /// <summary>
    /// 사운드 객체 리소스 연결
    /// </summary>
    /// <param name="Type">Type.</param>
    public static void SetSoundSource(SoundType Type, bool On, bool Save = false)
    {
        // The background object is created on first use and then reused, so later calls swap the
        // clip on one AudioSource instead of layering tracks.
        if (Sound_Object == null) Sound_Object = new GameObject("Sound_Objcet");
        // With Save true the on/off choice is stored in BG_SOUND before being applied below as the
        // volume, so one call both saves and plays at 1.0 or 0.0. With Save false the stored value
        // is used unchanged.
        if (Save)
        {
            if (On) UserData.GameData.BG_SOUND = 1.0f;
            else UserData.GameData.BG_SOUND = 0.0f;
        }

        AudioSource ASource = null;
        ASource = Sound_Object.GetComponent<AudioSource>();
        if (Sound_Object.GetComponent<AudioSource>() == null)
            ASource = Sound_Object.AddComponent<AudioSource>();

        ASource.clip = SoundGroup[(int)Type];
        ASource.loop = true;
        ASource.volume = UserData.GameData.BG_SOUND;
        ASource.Play();
    }

    /// <summary>
    /// 이펙트 사운드 설정 저장 또는 이펙트 사운드 객체 생성
    /// </summary>
    /// <param name="Type">Type.</param>
    public static GameObject SetEffectSource(string Name, SoundType Type, bool On, bool Save)
    {
        GameObject rObject = null;
        // Save true only records the setting and returns null. Save false builds a new unparented
        // object whose source is set up but not played, so the caller must start playback.
        if (Save)
        {
            if (On) UserData.GameData.EFFECT_SOUND = 1.0f;
            else UserData.GameData.EFFECT_SOUND = 0.0f;
        }
        else
        {
            rObject = new GameObject("Effect_Objcet");
            AudioSource ASource = null;
            if (rObject.GetComponent<AudioSource>() == null)
                ASource = rObject.AddComponent<AudioSource>();
            else ASource = rObject.GetComponent<AudioSource>();

            ASource.clip = SoundGroup[(int)Type];
            ASource.loop = false;
            ASource.volume = UserData.GameData.EFFECT_SOUND;
            ASource.playOnAwake = false;
        }
        return rObject;
    }

    /// <summary>
    /// 배경 사운드 볼륨 갱신
    /// </summary>
    public static void SoundPlay()
    {
        // Only the volume changes, so the current track keeps playing at the new BG_SOUND level.
        // The AudioSource is the one SetSoundSource adds.
        if (Sound_Object != null)
            Sound_Object.GetComponent<AudioSource>().volume = UserData.GameData.BG_SOUND;
    }

    /// <summary>
    /// 이펙트 사운드 재생 (AudioSource 붙여 재생)
    /// </summary>
    /// <param name="obj">Object.</param>
    /// <param name="Type">Type.</param>
    public static void EquipAudioSourcePlay(GameObject obj, SoundType Type)
    {
        if (obj == null) return;

        if (obj.GetComponent<AudioSource>() == null)
            obj.AddComponent<AudioSource>();
        AudioSource Asource = obj.GetComponent<AudioSource>();
        // The clip and its flags are reassigned only when the clip differs, so repeated plays of
        // the same sound reuse the set-up source. Volume is reread on every call so a changed
        // setting takes effect.
        if (Asource.clip != SoundGroup[(int)Type])
        {
            Asource.clip = SoundGroup[(int)Type];
            Asource.loop = false;
            Asource.playOnAwake = false;
        }

        Asource.volume = UserData.GameData.EFFECT_SOUND;
        Asource.Play();
    }

    /// <summary>
    /// 이펙트 사운드 재생 (UIPlaySound 붙여 재생)
    /// </summary>
    /// <param name="obj">Object.</param>
    /// <param name="Type">Type.</param>
    public static void EffectPlaySound(GameObject obj, SoundType Type)
    {
        if (obj == null) return;

        // NONE disables an existing UIPlaySound rather than indexing SoundGroup, which has no slot
        // for NONE.
        if (Type != SoundType.NONE)
        {
            if (obj.GetComponent<UIPlaySound>() == null)
                obj.AddComponent<UIPlaySound>();
            obj.GetComponent<UIPlaySound>().enabled = true;
            UIPlaySound playSound = obj.GetComponent<UIPlaySound>();
            playSound.audioClip = SoundGroup[(int)Type];
            playSound.volume = UserData.GameData.EFFECT_SOUND;
        }
        else if (obj.GetComponent<UIPlaySound>() != null)
            obj.GetComponent<UIPlaySound>().enabled = false;
    }

    public enum SoundType
    {
        ATTACK = 0,
        BUTTON,
        DRAGON_BGM,
        WAITING_ROOM_BGM,
        SPECIAL_BGM,
        OFFENCE_BGM,
        WALK,
        DAMAGE,

        NONE
    }

}
