/*
 * Gathers the eyelid, eyebrow and mouth controllers under this object and passes calls on to them.
 * Startup must run first: it finds those child components, starts each one it found and caches the
 * pupil controller. The other methods use these cached fields directly. Flip mirrors every part
 * and also negates the local z of the eyes transform and of this object.
 */
using UnityEngine;

public class FacialExpression : MonoBehaviour {
    public enum Expressions
    {
        NEUTRO=0,
        CONTENTO,
        ENFADO,
        SORPRESA        
    }

    /// <summary>
    /// Names are listed in the same order as the enum values 0 to 3, so
    /// sExpressions[(int)expression] gives that value's name.
    /// </summary>
    public static string[] sExpressions = new string[]{"NEUTRO","CONTENTO","ENFADO","SORPRESA"};

    /// <summary>
    /// These are filled by Startup from the children at runtime, not from the inspector.
    /// </summary>
    [System.NonSerialized]  public EyelidControl mEyelids;
    [System.NonSerialized]  public EyebrowControl mEyebrows;
    [System.NonSerialized]  public MouthControl mMouth;

    public Transform mEyesTransform;
    private PupilControl mvPupilControl;

    public void Startup() {
        mEyelids            = transform.GetComponentInChildren<EyelidControl>();
        mEyebrows           = transform.GetComponentInChildren<EyebrowControl>();
        mMouth              = transform.GetComponentInChildren<MouthControl>();

        if(mEyelids != null) { mEyelids.Startup(); }
        if(mEyebrows != null) { mEyebrows.Startup(); }
        if(mMouth != null) { mMouth.Startup(); }

        mvPupilControl = GetComponentInChildren<PupilControl>();
    }

    /// <summary>
    /// Only the eyebrows and the mouth take the expression; the eyelids keep their pose.
    /// </summary>
    public void SetExpression(Expressions expression) {        
        mEyebrows.SetExpression(expression);
        mMouth.SetExpression(expression);
    }  

    /// <summary>
    /// The x component drives the top eyelid and y drives the bottom one, each with 0 as the second
    /// argument.
    /// </summary>
    public void SetEyeLids(Vector2 positions) {
        mEyelids.MoveTopEyelid(positions.x, 0.0f);
        mEyelids.MoveBottomEyelid(positions.y , 0.0f);
    }

    public void SendMouthAudio(AudioClip clip) {
        mMouth.PlaySound(clip);
    }

    public void SetMouthSprite(string sprite) {
        mMouth.SetSprite(sprite);
    }

    public void Cancel() {
        mEyelids.Cancel();
        mEyebrows.Cancel();
        mMouth.Cancel();
    }

    public void Flip() {
        mEyelids.Flip();
        mEyebrows.Flip();
        mMouth.Flip();

        // Negating z puts the part on the other side of its parent's z origin, for example 0.5
        // becomes -0.5, so a second Flip restores it.
        Vector3 position = mEyesTransform.transform.localPosition;
        position.z *= -1.0f;
        mEyesTransform.transform.localPosition = position;

        position = transform.localPosition;
        position.z*= -1.0f;
        transform.localPosition = position;

        mvPupilControl.Flip();
    }

    public PupilControl GetPupilControl() { return mvPupilControl; }
}
