/*
 * Every frame, writes the test car's speed, rounded to whole units, to the debug UI.
 */
using UnityEngine;

public class TestScene : MonoBehaviour
{
    public Car testCar;
	void Start ()
    {
		
	}
	
	void Update ()
    {
        if (testCar != null){
            Debugger.LogUI("Test car :: speed {0:0}", testCar.controller.speed);
        }
        
	}
}
