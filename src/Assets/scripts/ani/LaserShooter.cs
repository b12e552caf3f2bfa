/*
 * While ShootLaser's coroutine runs, fires paired laser bolts. Every fireinterval seconds it plays
 * a sound and takes two bolts from the pool. It activates them, starts their frame animation,
 * places them at the left and right muzzle points and pushes them along this object's up axis.
 * StartCar and StopCar only stop the loop.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LaserShooter : MonoBehaviour
{
    public Root root;

    public CarManager car;

    public Transform LasePointLeft, LaserPointCenter, LaserPointRight;

    public float fireinterval;
    public float firefoce;

    Rigidbody laserBody1, laserBody2;

    public void StartCar()
    {
        StopLaser();
    }
    public void ShootLaser()
    {
        // Started by name so that StopLaser can stop it by the same name.
        StartCoroutine("LaserShoot");
    }

    public void StopLaser()
    {
        StopCoroutine("LaserShoot");
    }

    public void StopCar()
    {
        StopLaser();
    }

    IEnumerator LaserShoot()
    {

        while (true)
        {

            yield return new WaitForSeconds(fireinterval);

            root.audioM.playAudio("laserShoot",0.15f);

            laserBody1 = root.pool.getObj("_l").GetComponent<Rigidbody>();
            laserBody2 = root.pool.getObj("_l").GetComponent<Rigidbody>();

            laserBody1.gameObject.SetActive(true);
            laserBody2.gameObject.SetActive(true);

            laserBody1.gameObject.SendMessage("FireAnim");
            laserBody2.gameObject.SendMessage("FireAnim");

            // Laser makes its body kinematic when it returns to the pool, so this must be undone
            // before the impulse. Positioning comes before the force so each bolt starts at its
            // muzzle point.
            laserBody1.isKinematic = false;
            laserBody2.isKinematic = false;

            laserBody1.transform.position = LasePointLeft.position;
            laserBody2.transform.position = LaserPointRight.position;

            laserBody1.AddForce(transform.up * firefoce, ForceMode.Impulse);
            laserBody2.AddForce(transform.up * firefoce, ForceMode.Impulse);
        }

    }
}
