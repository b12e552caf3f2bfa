/*
 * Front end for the player car. It passes lane input to the mover only while takeInput is set.
 * startCar enables input, resets the mover and starts the battery. Hitting a trigger or running
 * the battery flat calls CarCrash, which turns input off, blasts the car, ends the game through
 * GameManager and stops the battery.
 */
using UnityEngine;

public class CarManager : MonoBehaviour
{

    public Root root;

    public CarEffects effects;

    public CarMover mover;

    public LaserShooter shooter;

    public CarBattery battery;

    public bool takeInput;

    public void startCar()
    {
        takeInput = true;
        mover.resetCar();
        battery.StartCar();
    }
    public void StartEffects()
    {
        effects.carStart();
    }

    public void LaneChanger(int targetLane)
    {
        if (!takeInput)
        {
            return;
        }
        mover.ChangeLane(targetLane);
    }
    public void LaneChangerKeys(int inputKey)
    {
        if (!takeInput)
        {
            return;
        }
        mover.ChangeLaneUsingKey(inputKey);
    }

	void OnTriggerEnter(Collider other)
	{
        // Because CarCrash clears takeInput first, further trigger hits after a crash do not end
        // the game again.
        if (takeInput)
        {
            if (other.CompareTag("RedBox") || other.CompareTag("StartPoint"))
            {
                CarCrash();
            }
        }
	}

	public void CarCrash()
    {
        takeInput = false;
        effects.CarBlast();
        root.manager.GameOver();
        battery.StopCar();
    }

    public void BatteryDie()
    {
        CarCrash();
    }

}
