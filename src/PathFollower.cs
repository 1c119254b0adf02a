using UnityEngine;
using UnitySteer;

public class PathFollower : Steering
{
	public AngryAntPathway Pathway;
	private FollowDirection _direction = FollowDirection.Forward;
	private float _predictionTime = 2f;

	public FollowDirection Direction
	{
		get { return _direction; }
		set { _direction = value; }
	}

	public float PredictionTime
	{
		get { return _predictionTime; }
		set { _predictionTime = value; }
	}

	#region Protected methods

	/// <summary>
	/// Calculates the force to seek the current pathway.
	/// </summary>
	/// <returns></returns>
	protected override Vector3 CalculateForce()
	{
		if (Pathway == null)
			return Vector3.zero;

		var pathScopeAdjustment = (int)_direction * _predictionTime * Vehicle.Speed;
		
		var futurePosition = Vehicle.PredictFuturePosition(_predictionTime);

		// Calculate the distances of the vehicle position and the future position
		// along the path.
		var distanceCurrentPos = Pathway.mapPointToPathDistance(Vehicle.Position);
		var distanceFuturePos = Pathway.mapPointToPathDistance(futurePosition);

		// Vehicle should not exceed path bounds
		// Consider vehicle has steered
		// Direction adjustment by one second
		var directionalRequirementMet = pathScopeAdjustment > 0f ?
			distanceCurrentPos < distanceFuturePos :
			distanceCurrentPos > distanceFuturePos;

		//Calculate outside information of vehicle atm position
		var mapAtmPos = new mapReturnStruct();
		Pathway.mapPointToPath(futurePosition, ref mapAtmPos);

		// Vehicle is within the path and moving in the right direction
		if (mapAtmPos.outside < 0f && directionalRequirementMet)
			return Vector3.zero;

		var finalTarget = distanceCurrentPos + pathScopeAdjustment;
		var finalDestination = Pathway.mapPathDistanceToPoint(finalTarget);
		return Vehicle.GetSeekVector(finalDestination);
	}
	
	#endregion
}
