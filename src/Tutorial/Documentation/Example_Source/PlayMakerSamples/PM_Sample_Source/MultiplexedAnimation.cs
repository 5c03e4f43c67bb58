/*
 * Base for mux handlers; the default Execute does nothing and never calls back.
 */
using UnityEngine;

public class MultiplexedAnimation
{
    public delegate void Callback();
    
    public MultiplexedAnimation()
    {
    }

    public virtual void Execute(string parameters,Transform t,MultiplexedAnimation.Callback callback=null)
    {
    }    
}
