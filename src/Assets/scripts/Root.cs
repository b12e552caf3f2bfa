/*
 * Shared registry of scene components, which other scripts reach through their Root reference. On
 * Awake it also stops the device screen from sleeping.
 */
using UnityEngine;

public class Root : MonoBehaviour
{

    public GameManager manager;
    public LaneColorChanger lanecolorchanger;
    public CarManager car;
    public UiManager ui;
    public TransformAnimations transAnim;
    public Pool pool;
    public EnemySpawner enemyspawn;
    public FixedPoints lanePoints;

    public LaserShooter laser;
    public PrefsManager prefs;
    public AudioManager audioM;

    public Tuts tut;

    void Awake()
    {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }
}
