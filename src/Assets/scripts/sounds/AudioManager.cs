/*
 * Plays named sound clips and background music through a single instance reached via ins, and
 * keeps track of sources so that a mute toggle reaches them. playAudio either uses the source it
 * is given or clones audioTemp as a child. play maps the name to a clip, sets the volume, starts
 * playback and applies mute. It then lists the source and schedules its removal or destruction.
 * Background music on self fades in and out in ten steps; each fade stops the other by name.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AudioManager : MonoBehaviour
{

    public static AudioManager ins;

    public GameObject audioTemp;

    public bool mute;

    public AudioSource self;

    public AudioClip BgGame;
    public AudioClip BgGame1;


    public AudioClip button;
    public AudioClip tap;
    public AudioClip gameOver;

    public AudioClip enemyBlast, selfBlast;



    public AudioClip highScore;
    public AudioClip shootLaser;
    public AudioClip laserHit;
    public AudioClip batteryFull;

   
    public List<AudioSource> playingList;

    void Awake()
    {
        // Each Awake overwrites ins, so the last instance to wake wins.
        ins = this;
    }

    void Start()
    {

    }

    /// <summary>
    /// The default volume of 0 is silent unless the caller passes a volume.
    /// </summary>
    public void playAudio(string clipName, AudioSource source, float volume = 0, bool destroy = false, bool loopType = false)
    {


        play(clipName, source, volume, destroy, loopType);
    }

    public void playAudio(string clipName, float volume = 0, bool looptype = false)
    {


        GameObject obj = Instantiate(audioTemp);
        obj.transform.SetParent(transform);
        AudioSource source = obj.GetComponent<AudioSource>();
        source.playOnAwake = false;
        source.loop = looptype;

        // Non-looping temporary sources are destroyed after one clip length; looping ones stay
        // alive and stay listed.
        play(clipName, source, volume, !looptype, looptype);
    }


    void play(string clipName, AudioSource source, float volume = 0, bool destroy = false, bool loop = false)
    {

        // An unmatched name leaves the source's current clip in place.
        switch (clipName)
        {
            case "bgGame":
                source.clip = BgGame;
                break;
            case "button":
                source.clip = button;
                break;
            case "tap":
                source.clip = tap;
                break;
            case "gameOver":
                source.clip = gameOver;
                break;

                case "enemyBlast":
                source.clip = enemyBlast;
                break;

                case "selfBlast":
                source.clip = selfBlast;
                break;


                
            case "laserShoot":
                source.clip = shootLaser;
                break;
            case "laserHit":
            source.clip = laserHit;
            break;

            case "highScore":
                source.clip = highScore;
                break;
            case "batteryFull":
                source.clip = batteryFull;
                break;
        }

        source.volume = volume;

        source.Play();

        if (mute)
        {
            source.mute = true;
        }

        // The check keeps a replayed source from being listed twice.
        if (!playingList.Contains(source))
        {
            playingList.Add(source);
        }

        if (!loop)
            removeObj(source);

        if (destroy)
            Destroy(source.gameObject, source.clip.length);
    }

    void removeObj(AudioSource sorce)
    {
        StartCoroutine(_removeObj(sorce));
    }

    IEnumerator _removeObj(AudioSource sorce)
    {

        // Once the clip length has passed, the source leaves the list and toggleMute no longer
        // reaches it.
        yield return new WaitForSeconds(sorce.clip.length);

        playingList.Remove(sorce);

    }

    public void InGamebgMusicStart()
    {
        // Music that is already playing is neither restarted nor faded again.
        if (self.isPlaying)
            return;

        StopCoroutine("GameBgIE");
        StopCoroutine("GameBgStopIE");

        StartCoroutine("GameBgIE");

        // The integer Range excludes its upper bound and returns 0 or 1, so each track has an even
        // chance.
        self.clip = Random.Range(0, 2) == 1 ? BgGame : BgGame1;
        self.volume = 0;
        self.loop = true;
        self.Play();
    }

    IEnumerator GameBgIE()
    {

        // Ten steps of 0.1, one every 0.033 seconds, reach full volume in about a third of a
        // second.
        for (int i = 0; i < 10; i++)
        {
            yield return new WaitForSeconds(0.033f);
            self.volume += 0.1f;
        }

    }

    public void InGamebgMusicStop()
    {
        StopCoroutine("GameBgIE");
        StopCoroutine("GameBgStopIE");

        StartCoroutine("GameBgStopIE");

    }

    IEnumerator GameBgStopIE()
    {

        // Fades down from the current volume over about a third of a second, then stops playback.
        for (int i = 0; i < 10; i++)
        {
            yield return new WaitForSeconds(0.033f);
            self.volume -= 0.1f;
        }
        self.Stop();
    }

    /// <summary>
    /// Flips mute and applies it to every listed source and to the music source.
    /// </summary>
    public void toggleMute()
    {
        if (mute)
        {


            foreach(AudioSource x in playingList)
            {
                x.mute = false;

            }
            mute = false;
            self.mute = false;
        }
        else
        {


            foreach (AudioSource x in playingList)
            {
                x.mute = true;
            }
            mute = true;
            self.mute =true;
        }
    }
}
