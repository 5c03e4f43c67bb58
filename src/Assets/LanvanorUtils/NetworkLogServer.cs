using UnityEngine;
using System.Net.Sockets;

public class NetworkLogServer : MonoBehaviour {

    // Use this for initialization
    void Start () {
	    
    }
    
    // Update is called once per frame
    void Update () {
	    
    }
}
