/*
 * Sets "BrunoEnCocina_6" once "BrunoMachacaCarl_6" is set, then invokes the message's callback
 * whether or not the variable changed.
 */
using UnityEngine;

public class CheckBrunoSmashedCarl : MonoBehaviour
{
    private MultiplexedAnimation.Callback mvCallback = null;

    
    public void RunCheckBrunoSmashedCarl( MessageInfo.MessageParameters parameters )
    {
        mvCallback = parameters.mCallback;

                                
        if( GameData.IsSetVariable( "BrunoMachacaCarl_6" ) && !GameData.IsSetVariable( "BrunoEnCocina_6" ) )
        {
            GameData.SetVariable( "BrunoEnCocina_6" );

        }
               
        mvCallback.Invoke();

    }
}
