/*
 * Keeps a socket client for a MonoBehaviour. An outgoing packet is sent at once unless another
 * send happened in the last 0.1 s; otherwise it waits in SendQue and goes out one per
 * NetConnectCheck call. Incoming bytes arrive on asynchronous receive callbacks, build up in
 * ReceiveStream, are cut into whole NETPACKETs using the length read from each header, and are
 * queued in ReceiveDataList for a consumer to drain under its lock. NetConnectCheck must be called
 * every frame; after 10 s with no SendMessage by kind it sends CON_CHECK. A zero-byte read or a
 * receive error closes the socket.
 */
using System;
using System.Collections;
using System.Net.Sockets;

using System.Collections.Generic;



using UnityEngine;
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.GZip;

public class SocketBase : MonoBehaviour {

    private const int ReceiveByteLenth = 1024;

    protected Socket		ClientSorket;

    private float			ConnectTimer	= 0.0f;			//체크 타이머
    public ByteQue			SendQue		= new ByteQue();	//보내는 큐
    /// <summary>
    /// Starts one second in the past so the first send goes out at once.
    /// </summary>
    private DateTime		SendTimer		= DateTime.Now.AddSeconds(-1);

    public Queue<NETPACKET> ReceiveDataList = new Queue<NETPACKET>();
    private byte[] ReceiveByte = new byte[ReceiveByteLenth];
    /// <summary>
    /// Keeps received bytes across callbacks until they add up to a whole packet.
    /// </summary>
    private List<byte> ReceiveStream = new List<byte>();	//받은 바이트 중 아직 패킷이 되지 않은 것

    protected bool ConnectCheck() {
        return (ClientSorket != null) && (ClientSorket.Connected == true);
    }

    //Queue Init
    public void NetConnectInit() {
        ConnectTimer = 0;
        SendQue.Clear();
    }

    //NetConnect 주기적으로 ConnectCheck 메세지 날림.
    public void NetConnectCheck() {
        if(ConnectCheck() == false)
            return;
        ConnectTimer += Time.deltaTime;

        UdpateSend();

        // Both SendMessage by kind and this path reset the timer, so CON_CHECK goes out only after
        // 10 s without such sends; NetConnectInit also empties any queued sends first.
        if(ConnectTimer < 10.0f)
            return;
		
        NetConnectInit();
        SendMessage(NETKIND.CON_CHECK);
    }

    protected void BeginReceive() {
        try {
            ResetReceiveByte();
            ClientSorket.BeginReceive(ReceiveByte,0, ReceiveByteLenth,SocketFlags.None, new System.AsyncCallback(EndNetRecive), ClientSorket);
        }
        catch {
            NetClose();
        }
    }

    private void EndNetRecive(IAsyncResult _ar) {
        try {
            // The socket comes back from the state object passed to BeginReceive.
            ClientSorket = (Socket)_ar.AsyncState;

            if(!ConnectCheck()) {
                NetClose();
                return;
            }


            int recvSize = 0;
            recvSize	= ClientSorket.EndReceive(_ar);

            if(recvSize > 0) {
                lock(ReceiveByte)
                    ReceiveStream.AddRange(new ArraySegment<byte>(ReceiveByte, 0, recvSize));

                // Loops so one read can yield several packets; e.g. a header stating length 20
                // needs HeaderSize+20 bytes, and anything shorter waits for the next read.
                while(ReceiveStream.Count >= NETPACKET.HeaderSize) {
                    int index = 8, length = 0;
                    // OutPutVariable fills length from the header bytes.
                    NETPACKET.OutPutVariable(ReceiveStream.GetRange(0, NETPACKET.HeaderSize).ToArray(), ref index, ref length);
                    int packetSize = NETPACKET.HeaderSize + length;
                    if(ReceiveStream.Count < packetSize)
                        break;
                    NETPACKET netData = new NETPACKET();
                    netData.SetData(ReceiveStream.GetRange(0, packetSize).ToArray());
                    ReceiveStream.RemoveRange(0, packetSize);

                    lock(ReceiveDataList)
                        ReceiveDataList.Enqueue(netData);
                }

                // Starts the next receive so reading continues after each chunk.
                BeginReceive();
            } else {
                NetClose();
            }
        }
        catch {
            NetClose();
        }
    }

    //초기화 작업
    private void ResetReceiveByte() {
        // Clears the buffer before each receive, under the same lock used when copying out of it.
        lock(ReceiveByte)
            for(int i = 0; i < ReceiveByte.Length; i++)
                ReceiveByte[i] = 0x00;
    }

    //소켓 닫기
    public virtual void NetClose() {
        if(ClientSorket != null) {
            if(ClientSorket.Connected == true)
                ClientSorket.Close();

            ClientSorket = null;
        }
        ReceiveStream.Clear();
    }

    //데이타 보내기
    public void BeginSend(byte[] _byteData) {
        try {
            // Each send pushes the next allowed send 0.1 s ahead, which makes later data queue
            // behind it.
            SendTimer = DateTime.Now.AddSeconds(0.1f);
            ClientSorket.BeginSend(_byteData, 0, _byteData.Length, SocketFlags.None, null, ClientSorket);
        }
        catch(Exception e) {
            Debug.Log("SocketLib.BeginSend()== " + e);
        }
    }

    public void UdpateSend() {
        try {
            if(SendQue.Count == 0)
                return;

            // Sends at most one queued item per call, and only after the 0.1 s gap has passed.
            if(SendTimer > DateTime.Now)
                return;

            BeginSend(SendQue.Dequeue());
        }
        catch(Exception e) {
            Debug.Log("SocketLib.UdpateSend()== " + e);
        }
    }

    private void QueAddSendByte(byte[] _data) {
        try {
            if(SendTimer > DateTime.Now)
                SendQue.Enqueue(_data);
            else
                BeginSend(_data);
        }
        catch(Exception e) {
            Debug.Log("SocketLib.QueAddSendByte()== " + e);
        }
    }

    public void SendMessage(NETPACKET _packet) {
        // Messages passed while disconnected are dropped without queuing.
        if(ConnectCheck() == false)
            return;

        if(ClientSorket != null) {
            byte[] byteData = _packet.SendData();
            QueAddSendByte(byteData);
        } else {
            Console.WriteLine("Connect Send Fail !!!!!!!!!!!!!!");
        }
    }

    public void SendMessage(NETKIND _kind) {
        SendMessage(_kind, new byte[]{});
    }

    public void SendMessage(NETKIND _kind, byte[] _msg) {
        if(ConnectCheck() == false)
            return;

        ConnectTimer = 0;

        if(ClientSorket != null) {
            NETPACKET packet	= new NETPACKET();
            packet.Kind			= _kind;
            packet.Message		= _msg;
            SendMessage(packet);
        } else {
            Console.WriteLine("Connect Send Fail !!!!!!!!!!!!!!");
        }
    }
}
