/*
 * Scripts the thief's walks inside the shop in response to montage messages. Each handler stores
 * the message callback in mvCallback, and the coroutine that finishes the walk calls it. Every
 * walk moves mNPCObject in a straight line at a fixed speed until it passes the target.
 * LadronAndaPuerta walks to the door and hides the thief's zones. LadronRobarEstanteria plays the
 * theft, whose frame event empties the shelf and whose end starts RobarAndar, ending on the jacket
 * animation. LadronAcercarse runs the same walk but ends by restoring the NPC. LadronVolverInicio
 * closes the jacket and walks back through mRobarDest1 to the origin taken in Awake.
 */
using System.Collections;
using UnityEngine;

public class AnimacionesTiendaEmpenyos : MonoBehaviour {

    public Vector3 mDestination = Vector3.zero;
    public float mSpeed = 14.0f;
    /// <summary>
    /// Both radii are compared with the squared distance: 5000 is about 70.7 units and 9000 about
    /// 94.9 units.
    /// </summary>
    public float mDoorDistance = 5000.0f;
    public float mDisappearDistance = 9000.0f;

    public Vector3 mRobarDest1 = Vector3.zero;
    public float mSpeed1 = 8.0f;
    public Vector3 mRobarDest2 = Vector3.zero;
    public float mSpeed2 = 10.0f;
    
    public tk2dAnimatedSprite mLadronSprite;
    public Transform mNPCObject;
    public GameObject mNPCPuppet;
    public GameObject mPuerta;
    public NPC mLadronAnimNPC;

    /// <summary>
    /// Recorded in Awake, this is the final point VolverCoroutine returns to.
    /// </summary>
    private Vector3 mvOrigin = Vector3.zero;

    /// <summary>
    /// There is one slot, so a new message replaces any callback still pending.
    /// </summary>
    private MultiplexedAnimation.Callback mvCallback;

    void Awake()
    {
        this.mvOrigin = mNPCObject.position;
    }

    // Ladron - Entrada - Montaje Mensajes - Ladron camina a la puerta
    public void LadronAndaPuerta(MessageInfo.MessageParameters parameters)
    {
        mLadronSprite.gameObject.SetActive(true);
        mLadronSprite.renderer.enabled = true;

        mLadronSprite.FlipX();
        mLadronSprite.Play("Diagonal");

        // The puppet is hidden while the sprite plays the walk.
        mNPCPuppet.SetActive(false);

        this.mvCallback = parameters.mCallback;

        this.StartCoroutine("LadronAndaPuertaCoroutine");
    }

    private IEnumerator LadronAndaPuertaCoroutine()
    {
        SoundReference.Play("Pasos");

        Vector3 movementDirection = this.mDestination - this.mNPCObject.position;
        // z is zeroed so the walk stays in the plane, and normalising makes mSpeed units per
        // second.
        movementDirection.z = 0.0f;
        movementDirection.Normalize();
        Vector3 tmpDirection = movementDirection;
        float sqrDistance = 0.0f;
        // Both vectors start equal, so the dot product is 1. Once the object passes mDestination
        // the remaining vector points back and the dot product turns negative. The walk therefore
        // ends slightly past the target, with no snap onto it.
        while (Vector3.Dot(movementDirection, tmpDirection) >= 0.0f)
        {
            this.mNPCObject.position += movementDirection * mSpeed * Time.deltaTime;

            tmpDirection = this.mDestination - this.mNPCObject.position;
            sqrDistance = Vector3.SqrMagnitude(tmpDirection);

            // The door opens the first frame inside the door radius; this else-if skips hiding on
            // that frame. Example at the defaults: at a squared distance of 8000 the sprite hides,
            // and at 4000 with the door closed the door opens instead.
            if (!this.mPuerta.activeSelf && sqrDistance < this.mDoorDistance)
            {
                SoundReference.Play("AbrirPuerta");
                this.mPuerta.SetActive(true);
            }
            else if ( sqrDistance < this.mDisappearDistance )
            {   
                mLadronSprite.renderer.enabled = false;
            }

            tmpDirection.Normalize();

            yield return null;
        }

        SoundReference.Stop("Pasos");
        
        IZonesManager.SetZoneStatus("Ladron_1", false);    
        IZonesManager.SetZoneVisibility("Ladron_1", false);
        
        // "Ladron_2" is only hidden when the Monday number is 2.
        if (GameData.GetMondayNumber() == 2)
        {
            IZonesManager.SetZoneStatus("Ladron_2", false);
            IZonesManager.SetZoneVisibility("Ladron_2", false);
        }
        
        // The door object is deactivated at once, while the coroutine plays the open sound and the
        // close sound 0.5 s later.
        StartCoroutine("AbrirCerrarPuertaSonidos");
        this.mPuerta.SetActive(false);

        this.mvCallback();
        this.mvCallback = null;
    }

    private IEnumerator AbrirCerrarPuertaSonidos()
    {
        SoundReference.Play("AbrirPuerta");
        
        yield return new WaitForSeconds(0.5f);
        SoundReference.Play("CerrarPuerta");
    }
    
    // PreparacionMel - Conversation 1 - Montaje Mensajes - Conversar strobot "SwitchToTalk"
    public void LadronAcercarse(MessageInfo.MessageParameters parameters)
    {
        mNPCObject.GetComponent<NPC>().SetVisibility(false);
        mLadronSprite.gameObject.SetActive(true);
        mLadronSprite.renderer.enabled = true;

        this.mvCallback = parameters.mCallback;
        // false makes RobarAndar end by hiding the sprite and showing the NPC again.
        this.StartCoroutine("RobarAndar", false);
    }

    // Ladron - Jantar estantería - Montaje de Mensajes - Ladron roba
    public void LadronRobarEstanteria(MessageInfo.MessageParameters parameters)
    {
        mNPCObject.GetComponent<NPC>().SetVisibility(false);
        this.mLadronAnimNPC.SetStatus(true);

        mLadronSprite.gameObject.SetActive(true);
        mLadronSprite.renderer.enabled = true;

        this.mvCallback = parameters.mCallback;
        mLadronSprite.animationCompleteDelegate = CompleteRobar;
        mLadronSprite.animationEventDelegate = EventRobar;
        mLadronSprite.Play("RoboEstanteria");
    }

    public void EventRobar(tk2dAnimatedSprite sprite,
                           tk2dSpriteAnimationClip clip,
                           tk2dSpriteAnimationFrame frame,
                           int frameNr
                          )
    {
        // Only the "robado" frame acts, and the delegate is cleared so the shelf empties once.
        if ( frame.eventInfo == "robado" )
        {
            SoundReference.Play("Coger");
            mLadronSprite.animationEventDelegate = null;
            IZonesManager.SetZoneStatus("cacharros6", false);    
            IZonesManager.SetZoneVisibility("estante_vacio_empenyos", true);  
        }
    }

    public void CompleteRobar(tk2dAnimatedSprite sprite, int id)
    {
        this.mLadronSprite.animationCompleteDelegate = null;
        // true makes the walk end on the jacket animation.
        this.StartCoroutine("RobarAndar", true);
    }

    private IEnumerator RobarAndar(bool abrirChaqueta)
    {
        SoundReference.Play("Pasos");

        mLadronSprite.Play("Frente");
       
        Vector3 movementDirection = this.mRobarDest1 - this.mNPCObject.position;
        movementDirection.z = 0.0f;
        movementDirection.Normalize();
        Vector3 tmpDirection = movementDirection;
        while (Vector3.Dot(movementDirection, tmpDirection) >= 0.0f)
        {
            this.mNPCObject.position += movementDirection * mSpeed1 * Time.deltaTime;

            tmpDirection = this.mRobarDest1 - this.mNPCObject.position;
            tmpDirection.Normalize();
            // The depth and scale are refreshed every step so they follow the position.
            this.mNPCObject.GetComponent<NPC>().UpdateZAndScale();
            yield return null;
        }

        mLadronSprite.Play("Diagonal");

        movementDirection = this.mRobarDest2 - this.mNPCObject.position;
        movementDirection.z = 0.0f;
        movementDirection.Normalize();
        tmpDirection = movementDirection;
        while (Vector3.Dot(movementDirection, tmpDirection) >= 0.0f)
        {
            this.mNPCObject.position += movementDirection * mSpeed2 * Time.deltaTime;

            tmpDirection = this.mRobarDest2 - this.mNPCObject.position;
            tmpDirection.Normalize();
            this.mNPCObject.GetComponent<NPC>().UpdateZAndScale();
            yield return null;
        }

        SoundReference.Stop("Pasos");
        mLadronSprite.Stop();

        // The jacket branch leaves the sprite shown and the NPC hidden, which is the state
        // LadronVolverInicio continues from.
        if (abrirChaqueta)
        {
            SoundReference.Play("GuardarGabardina");

            mLadronSprite.Play("LadronAbrirChaqueta");
        }
        else
        {
            mLadronSprite.renderer.enabled = false;
            mLadronSprite.gameObject.SetActive(false);
            mLadronAnimNPC.SetStatus(false);
            mNPCObject.GetComponent<NPC>().SetVisibility(true);
        }

        this.mvCallback();
        this.mvCallback = null;
    }

    // Ladron - Montaje Mensajes - Ladron  MIRA A LA PUERTA
    public void LadronVolverInicio(MessageInfo.MessageParameters parameters)
    {
        this.mvCallback = parameters.mCallback;
        this.mLadronSprite.animationCompleteDelegate = ChaquetaCerrada;
        SoundReference.Play("GuardarGabardina");
        
        // When this reversed animation completes, ChaquetaCerrada starts the walk back.
        mLadronSprite.Play("LadronAbrirChaquetaInv");
    }

    public void ChaquetaCerrada(tk2dAnimatedSprite sprite, int id)
    {
        this.StartCoroutine("VolverCoroutine");
    }

    private IEnumerator VolverCoroutine()
    {
        SoundReference.Play("Pasos");
        mLadronSprite.Play("DiagonalEspaldas");
        mLadronSprite.FlipX();

        // Each leg is retraced at the speed it had in RobarAndar: back to mRobarDest1 at mSpeed2,
        // then to the origin at mSpeed1.
        Vector3 movementDirection = this.mRobarDest1 - this.mNPCObject.position;
        movementDirection.z = 0.0f;
        movementDirection.Normalize();
        Vector3 tmpDirection = movementDirection;
        while (Vector3.Dot(movementDirection, tmpDirection) >= 0.0f)
        {
            this.mNPCObject.position += movementDirection * mSpeed2 * Time.deltaTime;

            tmpDirection = this.mRobarDest1 - this.mNPCObject.position;
            tmpDirection.Normalize();
            this.mNPCObject.GetComponent<NPC>().UpdateZAndScale();
            yield return null;
        }

        mLadronSprite.Play("Espaldas");

        movementDirection = this.mvOrigin - this.mNPCObject.position;
        movementDirection.z = 0.0f;
        movementDirection.Normalize();
        tmpDirection = movementDirection;
        while (Vector3.Dot(movementDirection, tmpDirection) >= 0.0f)
        {
            this.mNPCObject.position += movementDirection * mSpeed1 * Time.deltaTime;

            tmpDirection = this.mvOrigin - this.mNPCObject.position;
            tmpDirection.Normalize();
            this.mNPCObject.GetComponent<NPC>().UpdateZAndScale();
            yield return null;
        }
        SoundReference.Stop("Pasos");

        mLadronSprite.Stop();
        // This undoes the FlipX at the start of this coroutine.
        mLadronSprite.FlipX();

        this.mNPCObject.GetComponent<NPC>().SetVisibility(true);
        this.mLadronAnimNPC.SetStatus(false);
        this.mLadronSprite.renderer.enabled = false;

        if (mvCallback != null)
        {
            this.mvCallback();
            this.mvCallback = null;
        }
        
    }

    void Callback()
    { }

    void OnDrawGizmosSelected()
    {
        // Markers of radius 50 at the targets: the door destination in the current gizmo colour,
        // mRobarDest1 in yellow, mRobarDest2 in red.
        Gizmos.DrawWireSphere(this.mDestination, 50.0f);

        Gizmos.color = Color.yellow;
        Gizmos.DrawWireSphere(this.mRobarDest1, 50.0f);

        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(this.mRobarDest2, 50.0f);
    }

}
