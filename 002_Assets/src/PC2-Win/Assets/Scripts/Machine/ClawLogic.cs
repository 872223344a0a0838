/*
 * Tracks how far a claw move has to go on the vertical and horizontal axes, storing only each
 * axis's total and remaining distance. Travelled distances, combined totals and fractions are all
 * derived from those four values on each read. EffectMagnet's grab progress listener compares
 * TotalDistanceTravelled against its saved drop distances.
 */
using UnityEngine;

public struct ClawWaitingData
{
    public float VerticalDistanceRemaining { get; set; }

    public float VerticalTotalTravelDistance { get; set; }

    public float HorizontalDistanceRemaining { get; set; }

    public float HorizontalTotalTravelDistance { get; set; }

    public float VerticalPercentageTraveled
    {
        get
        {
            if (VerticalTotalTravelDistance == 0)
            {
                return 0;
            }

            // The result is a fraction, not scaled by 100: a total of 10 with 4 remaining gives 6
            // / 10 = 0.6.
            return VerticalDistanceTravelled / VerticalTotalTravelDistance;
        }
    }

    public float VerticalDistanceTravelled
    {
        get { return VerticalTotalTravelDistance - VerticalDistanceRemaining; }
    }

    public float HorizontalPercentageTraveled
    {
        get
        {
            if (HorizontalTotalTravelDistance == 0)
            {
                return 0;
            }

            return HorizontalDistanceTravelled / HorizontalTotalTravelDistance;
        }
    }

    public float HorizontalDistanceTravelled
    {
        get { return HorizontalTotalTravelDistance - HorizontalDistanceRemaining; }
    }

    public float TotalTravelDistance
    {
        get { return VerticalTotalTravelDistance + HorizontalTotalTravelDistance; }
    }

    public float TotalDistanceRemaining
    {
        get { return VerticalDistanceRemaining + HorizontalDistanceRemaining; }
    }

    /// <summary>
    /// Both axes are summed first: vertical 3 total with 1 left plus horizontal 5 total with 5 left
    /// gives 8 - 6 = 2.
    /// </summary>
    public float TotalDistanceTravelled
    {
        get { return TotalTravelDistance - TotalDistanceRemaining; }
    }

    public float TotalPercentageTraveled
    {
        get
        {
            if (TotalTravelDistance == 0)
            {
                return 0;
            }

            return TotalDistanceTravelled / TotalTravelDistance;
        }
    }

    /// <summary>
    /// With all four values zeroed, every derived property reads 0, the fractions through their
    /// zero-total checks.
    /// </summary>
    public void reset()
    {
        VerticalDistanceRemaining = 0;
        VerticalTotalTravelDistance = 0;
        HorizontalDistanceRemaining = 0;
        HorizontalTotalTravelDistance = 0;
    }
}
