/*
 * Starts or mutes two audio sources from static flags set elsewhere, such as ClickScript's
 * playHelic. Update starts a sound once when its flag turns on and mutes it while the flag is off,
 * so Play is only called again after the flag has been off for at least a frame.
 */
using UnityEngine;

public class soundPlay : MonoBehaviour
{
    public AudioSource soundhover;
    public AudioSource soundHelic;

    public static bool playHover;
    public static bool playHelic;
    private bool isPlayingHover;
    private bool isPlayingHelic;

    private bool PlaySound(AudioSource sound){
        sound.mute = false;
        sound.Play();
        return true;
    }

    void Update()
    {
        if(playHover){
            if(!isPlayingHover){
                isPlayingHover = PlaySound(soundhover);
            }
        } else {
            soundhover.mute = true;
            isPlayingHover = false;
        }
        
        if(playHelic){
            if(!isPlayingHelic){
                isPlayingHelic = PlaySound(soundHelic);
            }
        } else {
            soundHelic.mute = true;
            isPlayingHelic = false;
        }
    }
}
