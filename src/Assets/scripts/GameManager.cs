/*
 * Runs the start and end of a round. StartGame starts the in-game music, stops any laser loop and
 * shows the car. On the first run it shows the tutorial. Otherwise it starts enemies, car input,
 * the UI and lane highlighting. GameOver stops highlighting, enemies and the laser, and shows the
 * game-over UI.
 */
using UnityEngine;

public class GameManager : MonoBehaviour
{
    public Root root;

    void Start()
    {
    }

    public void StartGame()
    {
        root.audioM.InGamebgMusicStart();
        root.laser.StartCar();
        root.car.StartEffects();
        if (root.prefs.getFirstTime())
        {
            root.tut.gameObject.SetActive(true);
            root.tut.StartMessges();
        }
        else
        {

            root.enemyspawn.StartEnemys();
            root.car.startCar();
            root.ui.StartCar();
            root.lanecolorchanger.StartCar();
        }
    }

    public void GameOver()
    {
        root.lanecolorchanger.StopCar();
        root.enemyspawn.StopEnemys();
        root.ui.GameOver();
        root.laser.StopCar();
    }


}
