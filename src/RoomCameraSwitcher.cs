/*
 * Receives Unity's 2D trigger enter, stay and exit callbacks, all with empty bodies.
 */
using UnityEngine;
public class RoomCameraSwitcher : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D collision)
    {

    }

    void OnTriggerStay2D(Collider2D collision)
    {

    }

    void OnTriggerExit2D(Collider2D collision)
    {

    }
}
