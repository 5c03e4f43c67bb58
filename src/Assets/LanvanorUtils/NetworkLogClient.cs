using UnityEngine;
using System;
using System.Net.Sockets;

public class NetworkLogClient {

    // This is the unique ID used in the client and server socket connection.
    private const int PORT_NO = 25100;

    // Change this to your machine's address.
    private const string SERVER_IP = "192.168.42.79";

    public static bool Send( string textToSend ) 
    {
        //---create a TCPClient object at the IP and port no.---
        try
        {
            TcpClient client = new TcpClient(SERVER_IP, PORT_NO);
            client.SendTimeout = 300;
            NetworkStream nwStream = client.GetStream();
            byte[] bytesToSend = System.Text.Encoding.ASCII.GetBytes(textToSend);

            //---send the text---
            nwStream.Write(bytesToSend, 0, bytesToSend.Length);

            client.Close();
        }
        catch ( Exception e )
        {
            Debug.Log(e.ToString());
            return false;
        }

        return true;
    }
}
