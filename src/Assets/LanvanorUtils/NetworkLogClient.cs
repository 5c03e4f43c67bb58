using UnityEngine;
using System;
using System.Net.Sockets;

public class NetworkLogClient {

    // This is the unique ID used in the client and server socket connection.
    private const int PORT_NO = 25100;

    // The server's address is the "LogServerIP" setting of config.cfg; by default this machine.
    private const string SERVER_IP = "127.0.0.1";
    public static string kServerIPString = "LogServerIP";

    public static bool Send( string textToSend ) 
    {
        //---create a TCPClient object at the IP and port no.---
        try
        {
            string serverIP = GameConfiguration.GetString(kServerIPString);
            TcpClient client = new TcpClient(serverIP == string.Empty ? SERVER_IP : serverIP, PORT_NO);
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
