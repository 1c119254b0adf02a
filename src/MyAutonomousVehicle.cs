/*
 * Each physics step sums the weighted forces of the enabled steering behaviours and turns the
 * total into motion. The force is clamped to MaxForce, divided by Mass, blended into a smoothed
 * acceleration and integrated into a velocity capped at MaxSpeed. The resulting move is applied to
 * the transform or the rigidbody.
 */
using UnityEngine;
using UnitySteer;

public class MyAutonomousVehicle : Vehicle {
	
	private Vector3 _smoothedAcceleration;
	
	public void FixedUpdate()
    {
        var steeringForce = Vector3.zero;
        foreach (var behavior in Steerings)
        {
            if (!behavior.enabled)
                continue;
			
            steeringForce += behavior.WeighedForce;
        }
        ApplySteeringForce(steeringForce, Time.fixedDeltaTime);
    }
	
	private void ApplySteeringForce(Vector3 force, float elapsedTime)
    {
        // A zero force limit, speed limit or time step skips the whole update, leaving speed and
        // position unchanged.
        if (MaxForce == 0f || MaxSpeed == 0f || elapsedTime == 0f)
            return;
        var clippedForce = Vector3.ClampMagnitude(force, MaxForce);
 
        // compute acceleration and new velocity
        var newAcceleration = clippedForce / Mass;
		
		// Zero acceleration on a vehicle without inertia zeroes Speed, though the blended velocity
		// below still sets it again.
		if(newAcceleration.sqrMagnitude == 0f && !this.HasInertia) {
			Speed = 0f;
		}

        //do the smooth shit
        var newVelocity = Velocity;
 
        _smoothedAcceleration = OpenSteerUtility.blendIntoAccumulator(
            0.4f, // Vehicle-SmoothRate
            newAcceleration,
            _smoothedAcceleration);
 
        newVelocity += _smoothedAcceleration * elapsedTime;
 
        // enforce speed limit
        newVelocity = Vector3.ClampMagnitude(newVelocity, MaxSpeed);
 
        // lock to X/Z plane as needed
        if (IsPlanar)
            newVelocity.y = Velocity.y;
			
		
		
		

        // update speed
        Speed = newVelocity.magnitude;
       

        var newPosition = newVelocity*elapsedTime;
		
		// With no rigidbody or a kinematic one, the transform moves directly; otherwise
		// MovePosition routes the move through physics.
		if(rigidbody == null || rigidbody.isKinematic) {
			transform.position += newPosition;
		}
		else {
			rigidbody.MovePosition(rigidbody.position + newPosition);
		}

        // regenerate local space  (also int his->side, and  his->up)
        RegenerateLocalSpace(newVelocity);
		
    }
}
