using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

/// <summary>
/// Polls NTP servers one after another and shows the time elapsed since the first successful reply.
/// </summary>
public class AccessNTPServer : MonoBehaviour
{
    [SerializeField]
    protected Text LabelTime;
    [SerializeField, HeaderAttribute("Setting NTP servers")]
    protected List<string> NtpServers;
    [SerializeField]
    protected string NtpServer;
    protected DateTime CurrentDataTime;
    protected DateTime StartDateTime;

    protected int i;
    /// <summary>
    /// Any assignment made while the index is at the last server resets it to 0, so _i++ cycles
    /// through the list. With 3 servers and i = 2, _i++ gives 0.
    /// </summary>
    protected int _i
    {
        get
        {
            return i;
        }
        set
        {
            if (i >= NtpServers.Count - 1)
            {
                i = 0;
            }
            else
            {
                i = value;
            }
        }
    }

    [ContextMenu("Show status NTP servers")]
    public void ShowStatusNTPServers()
    {
        Application.OpenURL("http://www.ntp-servers.net/servers.html");
    }

    private void Start()
    {
        isStartTime = false;
        StartCoroutine(ManagerNetworkTime());
    }

    /// <summary>
    /// Each query runs off the main thread. The coroutine waits for it to finish, so queries never
    /// overlap, and the next one starts right away.
    /// </summary>
    IEnumerator ManagerNetworkTime()
    {
        while (true)
        {
            var heavyMethod = Observable.Start(() => GetNetworkTime());
            yield return StartCoroutine(heavyMethod.ToAwaitableEnumerator());
        }
    }

    private void Update()
    {
        // Only the Hours component is shown, so the display wraps after 24 hours.
        TimeSpan ts = CurrentDataTime - StartDateTime;
        LabelTime.text = string.Format("{0}:{1}:{2}", ts.Hours, ts.Minutes, ts.Seconds);
    }

    private bool isStartTime;

    public void GetNetworkTime()
    {
        // Reads i directly. Only changes to the index go through the wrapping setter.
        NtpServer = NtpServers[i];
        //NTP message size - 16 bytes of the digest (RFC 2030) 
        var ntpData = new byte[48];

        //Setting the Leap Indicator, Version Number and Mode values 
        ntpData[0] = 0x1B; //LI = 0 (no warning), VN = 3 (IPv4 only), Mode = 3 (Client Mode)

        // Only the first resolved address is tried.
        var addresses = Dns.GetHostEntry(NtpServer).AddressList;

        //The UDP port number assigned to NTP is 123 
        var ipEndPoint = new IPEndPoint(addresses[0], 123);
        //NTP uses UDP 

        var socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);

        try
        {
            socket.Connect(ipEndPoint);

            //Stops code hang if NTP is blocked 
            socket.ReceiveTimeout = 3000;

            socket.Send(ntpData);
            socket.Receive(ntpData);
            socket.Close();
        }
        catch (SocketException ex)
        {
            socket.Close();
            if (!ex.NativeErrorCode.Equals(10035))
            {
                Debug.Log("Still Connected, but the Send would block");
                _i++;
            }
            return;
        }

        //Offset to get to the "Transmit Timestamp" field (time at which the reply 
        //departed the server for the client, in 64-bit timestamp format."
        const byte serverReplyTime = 40;

        //Get the seconds part 
        ulong intPart = BitConverter.ToUInt32(ntpData, serverReplyTime);

        //Get the seconds fraction 
        ulong fractPart = BitConverter.ToUInt32(ntpData, serverReplyTime + 4);

        //Convert From big-endian to little-endian 
        intPart = SwapEndianness(intPart);
        fractPart = SwapEndianness(fractPart);

        // Combines whole seconds with a 32-bit fraction in milliseconds. A fraction of 0x80000000
        // adds 500 ms.
        var milliseconds = (intPart * 1000) + ((fractPart * 1000) / 0x100000000L);

        //**UTC** time
        var networkDateTime = (new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc)).AddMilliseconds((long)milliseconds);
        CurrentDataTime = networkDateTime.ToLocalTime();

        // The first successful reply fixes StartDateTime. Later replies only move CurrentDataTime.
        if (!isStartTime)
        {
            StartDateTime = CurrentDataTime;
            isStartTime = true;
        }
        
    }

    /// <summary>
    /// Reverses the byte order of the low 32 bits and drops the rest. For example, 0x11223344
    /// becomes 0x44332211.
    /// </summary>
    static uint SwapEndianness(ulong x)
    {
        return (uint)(((x & 0x000000ff) << 24) +
                      ((x & 0x0000ff00) << 8) +
                      ((x & 0x00ff0000) >> 8) +
                      ((x & 0xff000000) >> 24));
    }

    private void OnDestroy()
    {
        StopAllCoroutines();
    }
}
