using UnityEngine;

public class ChandelierTurnOn : MonoBehaviour
{
    Vector2 firstPressPos;
    Vector2 secondPressPos;

    float doubleTapTime;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        DoubleTap();
    }


    void DoubleTap()
    {
        if (GameManager.instance.IsGameRunning())
            if (Input.touches.Length > 0)
            {
                Touch t = Input.GetTouch(0);//I just want the first touch(if any) hence it's 0

                if (t.phase == TouchPhase.Began)
                {
                }

                if (t.phase == TouchPhase.Ended)
                {
                    secondPressPos = t.position;


                    if (Time.time < doubleTapTime + 0.3f)
                    {
                        GameManager.instance.cube.IlluminatorTurnOn();
                    }

                    doubleTapTime = Time.time;
                }
            }
    }
}
