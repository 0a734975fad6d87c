/*
 * A MonoBehaviour whose Start and Update callbacks do nothing.
 */
using UnityEngine;

public class PowerUp : MonoBehaviour {

    void Start()
    {

    }
    void Update()
    {

    }
}
