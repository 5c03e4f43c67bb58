using UnityEngine;

public class ConversacionMelLadron : MonoBehaviour {

    // Conversacion Mel El Ladron - Conversation 1 - Montaje Mensajes - Ladron - Conversation
    public void RunConversacionMelLadron(MessageInfo.MessageParameters param)
    {
        param.mCallback();
    }

    // Conversacion Mel El Ladron - Entrada - Montaje Mensajes - Ladron a primer planoLadron
    public void PrimerPlanoMel(MessageInfo.MessageParameters param)
    {
        param.mCallback();
    }
 
}
