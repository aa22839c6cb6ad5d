/*
 * Pushes overlapping AI cars apart by changing their speed and steering. While a trigger overlap
 * lasts, every 1.5 seconds it starts a five-step routine for this car and for the other car, each
 * given the vector toward its partner. Each step slows a car more the more directly it heads at
 * its partner, and steers it sideways when that heading is near perpendicular.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class CarAICollisionHandler : MonoBehaviour
{
  CarController_AI refCarControllerAI;
  float speedModLimitAngle;
  float speedModModifier;
  float steeringModStartAngle;
  float steeringModStopAngle;
  float steeringMidStopAngle;
  float steeringModifierScale;
  bool inTrigger;
  public void Start ()
  {
    speedModLimitAngle = 90;
    speedModModifier = -0.2f;
    steeringModStartAngle = 60;
    steeringModStopAngle = 120;
    steeringMidStopAngle = 90;
    steeringModifierScale = 40;
  }

  //in place of constructor
  public void Init (CarController_AI aiController)
  {
    refCarControllerAI = aiController;
  }

  /// <summary>
  /// Runs five steps, 0.2 seconds apart, and stops early if the car or its controller (set by Init)
  /// is gone.
  /// </summary>
  public IEnumerator ProcessCar(CarAICollisionHandler carHandler, Vector3 distVec)
  {
    int numStepsLeft = 5;
    while (numStepsLeft > 0)
    {
      if (carHandler == null || carHandler.refCarControllerAI == null)//don't forget about me
      {
        yield break;
      }

      var angle = Vector3.Angle(carHandler.refCarControllerAI.carDesiredDir, distVec);
  
      var crossP = Vector3.Cross(carHandler.refCarControllerAI.carDesiredDir, distVec);
      var angleSign = 1f;
      if( crossP.y > 0 )
        angleSign = -1f;
  
      // Example: an angle of 45 gives 0.5, so the speed modifier is -0.2*0.5*10 = -1; angles of 90
      // or more give 0.
      var speedAngModifier = Mathf.Max(0f, (1f - (angle / speedModLimitAngle))); //angle/speedModLimitAngle, how hard you modulat is
  
      //Slow down
      carHandler.refCarControllerAI.SetSpeedModifier((carHandler.speedModModifier * speedAngModifier * 10), 0.1f);
  
      if(angle > steeringModStartAngle && angle < steeringModStopAngle)
      {
        // Peaks at 1 for 90 degrees and falls to 0.5 at 75 or 105, so the push is up to 40, signed
        // by the cross product.
        var steeringMod = 1 - (Mathf.Abs(angle - steeringMidStopAngle) / (steeringMidStopAngle - steeringModStartAngle));
  
        carHandler.refCarControllerAI.SetSteeringModifier( (steeringMod*angleSign*steeringModifierScale) );
      }
  
      numStepsLeft--;
      yield return new WaitForSeconds(0.2f);
    }
  }

  public IEnumerator OnTriggerEnter (Collider other)
  {
    inTrigger = true;
    while(inTrigger)
    {
      if(other != null)
      {
        var distVec = transform.position - other.transform.position;
        // Both coroutines run on this handler, so StopAllCoroutines in OnTriggerExit also ends the
        // other car's routine.
        StartCoroutine(ProcessCar(this, -distVec));
        StartCoroutine(ProcessCar( (CarAICollisionHandler)(other.GetComponent(typeof(CarAICollisionHandler))), distVec));

        yield return new WaitForSeconds(1.5f);
      }
      else
      {
        yield break;
      }
    }
  }

  public void OnTriggerExit (Collider other)
  {
    inTrigger = false;
    StopAllCoroutines();
  }
}
