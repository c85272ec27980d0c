/*
 * A trigger that calls PreKill on any player entering it and, if one is set, spawns the kill sound
 * effect.
 */
using UnityEngine;

public class LaserScript : MonoBehaviour
{
    public GameObject _killRobotSfx; 

    private void OnTriggerEnter(Collider col)
    {
        PlayerControllerScript p = col.GetComponent<PlayerControllerScript>();
        if (p != null)
        {
            p.PreKill();
            if (_killRobotSfx)
                Instantiate(_killRobotSfx);
        }
    }
}
