/*
 * Launches one falling piece. It gives the piece a random stretched scale, with each axis mirrored
 * on a coin flip, hands it to physics, and sends it down with a random speed and spin.
 */
using UnityEngine;

[RequireComponent(typeof(Collider))]
[RequireComponent(typeof(Rigidbody))]
public class FallingPhysicsObject : MonoBehaviour 
{
    public void StartFall()
    {
        // Width and depth fall between 0.4 and 0.6 and height between 1.5 and 2. A negative axis
        // mirrors the piece.
        Vector3 newScale = new Vector3(Random.Range(0.4f, 0.6f), Random.Range(1.5f, 2f), Random.Range(0.4f, 0.6f));

        if (Random.Range(0, 2) == 0)
        {
            newScale.x = -newScale.x;
        }

        if (Random.Range(0, 2) == 0)
        {
            newScale.y = -newScale.y;
        }

        if (Random.Range(0, 2) == 0)
        {
            newScale.z = -newScale.z;
        }

        transform.localScale = newScale;
        rigidbody.isKinematic = false;
        rigidbody.velocity = Vector3.down * Random.Range(5f, 10f);
        // The integer Random.Range excludes its maximum, so each spin axis gets a whole value from
        // -50 to 49.
        rigidbody.angularVelocity = new Vector3(
            (float) Random.Range(-50, 50),
            (float) Random.Range(-50, 50),
            (float) Random.Range(-50, 50));
    }
}
