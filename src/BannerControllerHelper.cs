/*
 * Unity component whose Start and Update callbacks have empty bodies, so it adds no behaviour.
 */
using UnityEngine;

public class BannerControllerHelper : MonoBehaviour
{
    void Start()
    {

    }

    void Update()
    {

    }
}
