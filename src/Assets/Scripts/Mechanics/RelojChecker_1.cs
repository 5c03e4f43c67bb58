/*
 * Shows one of two clock zones according to the "manija_usada_0" flag and hides the other. It
 * restarts mRelojCinematicas only when the flag is set; the message callback runs in both cases.
 */
using UnityEngine;

public class RelojChecker_1 : MonoBehaviour
{
    public RelojCinematicas mRelojCinematicas;

    public void CheckClock(MessageInfo.MessageParameters parameters)
    {
        if( GameData.IsSetVariable("manija_usada_0"))
        {
            IZonesManager.SetZoneStatus("relojconcuerda", true);
            IZonesManager.SetZoneVisibility("relojconcuerda", true);

            IZonesManager.SetZoneStatus("relojsincuerda", false);
            IZonesManager.SetZoneVisibility("relojsincuerda", false);

            mRelojCinematicas.RestartClock();
        }
        else
        {
            IZonesManager.SetZoneStatus("relojsincuerda", true);
            IZonesManager.SetZoneVisibility("relojsincuerda", true);

            IZonesManager.SetZoneStatus("relojconcuerda", false);
            IZonesManager.SetZoneVisibility("relojconcuerda", false);
        }

        // Called after the zone swap, so the caller sees the updated zones.
        parameters.mCallback();
    }
}
