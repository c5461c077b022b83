/*
 * Central audio player for the scene, reached through a static instance set in Awake. Music plays
 * on the audio source, and each bgm call replaces its clip. The cop clip also replaces the clip,
 * on the sound source, while hit, carry and tick clips are layered on that source as one-shots.
 * setSound mutes or restores both sources and FairyGUI's UI sound together, and shakeLong vibrates
 * only when isShake is on.
 */
using UnityEngine;

namespace Game.CrazyBus.Scripts
{
    public class AudioManager : MonoBehaviour
    {
        /// <summary>
        /// Holds whichever instance woke last, and is null until some Awake has run.
        /// </summary>
        public static AudioManager instance;
        public AudioSource audio;
        public AudioSource sound;
        public AudioClip bgm1;
        public AudioClip bgm2;
        public AudioClip bgm3;
        public AudioClip run;
        public AudioClip hit;
        public AudioClip carry;
        public AudioClip cop;
        public AudioClip copTick;
        public AudioClip timeTick;

        float index;

        bool isSound;
        public bool isShake;

        void Awake()
        {
            instance = this;
        }
        public void setSound(bool value)
        {
            // Volume is set to either full or zero, so this is an on/off switch rather than a
            // level.
            if (value)
            {
                audio.volume = 1f;
                sound.volume = 1f;
                FairyGUI.GRoot.inst.soundVolume = 1f;
            }
            else
            {
                audio.volume = 0f;
                sound.volume = 0f;
                FairyGUI.GRoot.inst.soundVolume = 0f;
            }
        }
        public void playBgm1()
        {
            audio.clip = bgm1;
            audio.Play();
        }
        public void playBgm2()
        {
            audio.clip = bgm2;
            audio.Play();
        }
        public void playBgm3()
        {
            audio.clip = bgm3;
            audio.Play();
        }
        public void playRun()
        {
        }
        public void stopRun()
        {
        }
        public void playCop()
        {
            sound.clip = cop;
            sound.Play();
        }
        public void stopCop()
        {
            // Ends the cop clip by clearing the source's clip instead of disabling the source.
            sound.clip = null;
            sound.Play();
        }
        public void playHit()
        {
            // PlayOneShot leaves sound.clip untouched, so these effects overlap a playing cop clip
            // instead of cutting it off.
            sound.PlayOneShot(hit);
        }
        public void playCarry()
        {
            sound.PlayOneShot(carry);
        }
        public void shakeLong()
        {
            // Vibration is opt-in through isShake, and none of the sound methods check that flag.
            if (isShake)
                ADManager.Instance.ShockPhoneTime(200);
        }
        public void playCopTick()
        {
            sound.PlayOneShot(copTick);
        }
        public void playTimeTick()
        {
            sound.PlayOneShot(timeTick);
        }
    }
}
