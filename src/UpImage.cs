using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UpImage : MonoBehaviour
{
    public int n;
    public bool isDown;

    void OnEnable()
    {
        StartCoroutine("Move");
    }

    void OnDisable()
    {
        StopCoroutine("Move");
    }

    IEnumerator Move()
    {
        // n counts frames since the last turn. Going up, it reaches 31 before isDown flips, which
        // is 32 steps of 0.5 units. Going down, it counts back to 0, which is 32 steps as well.
        n = 0;
        while (true)
        {
            if (!isDown)
            {
                // The step is per frame and not scaled by deltaTime, so the bob height and speed
                // follow the frame rate.
                transform.position += Vector3.up * 0.5f;
                if (n <= 30)
                    n++;
                else
                    isDown = true;
                yield return null;
            }
            else
            {
                transform.position -= Vector3.up * 0.5f;
                if (n > 0)
                    n--;
                else
                    isDown = false;
                yield return null;
            }
        }
    }
}
