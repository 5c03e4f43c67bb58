/*
 * Sets "BogsLadronDesaparecen_6" only when "BogsTumbado_6" is set and it is not yet set itself.
 * The message's callback is invoked in every case, so the caller's sequence continues either way.
 */
using UnityEngine;

public class CheckThiefAfterBeatingBogs : MonoBehaviour
{
    private MultiplexedAnimation.Callback mvCallback = null;

    
    public void RunCheckThieAfterBeatingBogs( MessageInfo.MessageParameters parameters )
    {
        mvCallback = parameters.mCallback;

                                
        if( GameData.IsSetVariable( "BogsTumbado_6" ) && !GameData.IsSetVariable( "BogsLadronDesaparecen_6" ) )
        {
            GameData.SetVariable( "BogsLadronDesaparecen_6" );

        }
               
        mvCallback.Invoke();

    }
}
