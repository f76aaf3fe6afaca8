/**
 *
 *  UDP
 */


using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using LitJson;
using System.Collections.Generic;
using UnityEngine;
using System.Text.RegularExpressions;



namespace zenderix.unity3d
{

	/// <summary>
	/// Collects device and event details, packs them as JSON and sends each packet as one UDP
	/// datagram to a configured host. BELNELIODataInfoMgr's static methods forward to the
	/// BELNELIODataTools singleton. InitDataInfo comes first: it stores the device settings,
	/// resolves the host to an endpoint, opens the socket and by default sends a "setup" packet.
	/// RegistData and EventData then each clear the shared field lists, refill them and send
	/// GetJsonData's output, so the lists hold only the latest packet. Before a successful init
	/// there is no socket, so sends do nothing.
	/// </summary>
	public class BELNELIODataInfoMgr
	{
		public static void InitDataInfo(string strAppID, string strAdrIP, int nPort, int nChannelID, string strChannelName, string strMac, string strIPAdr, string strDeviceName, string strIMEI, string strOS, int nTime, bool isSetup = true)
		{
			BELNELIODataTools.Instance.InitData(strAppID, strAdrIP, nPort, nChannelID, strChannelName, strMac, strIPAdr, strDeviceName, strIMEI, strOS, nTime, isSetup);
		}

		public static void RegistData(int nTime, string strUID, string strOpenID)
		{
			BELNELIODataTools.Instance.RegistData(nTime, strUID, strOpenID);
		}

		public static void EventData(int nTime, string strRoleID, int nServerID, string strEventName, string strEventValue, string strUID = "", int nTimes = 1)
		{
			BELNELIODataTools.Instance.EventData(nTime, strRoleID, nServerID, strEventName, strEventValue, strUID, nTimes);
		}
	}
		
	/// <summary>
	/// One named string field of a packet, written as a JSON string by GetJsonData.
	/// </summary>
	class EventType
	{

		public string m_strName;
		public string m_strValue;

		public EventType(string strName, string strValue)
		{
			m_strName = strName;
			m_strValue = strValue;
		}

	}

	/// <summary>
	/// One named integer field of a packet, written as a JSON number by GetJsonData.
	/// </summary>
	class EventTypeInt
	{

		public string m_strName;
		public int m_nValue;

		public EventTypeInt(string strName, int nValue)
		{
			m_strName = strName;
			m_nValue = nValue;
		}

	}

	/// <summary>
	/// Settings given to InitData; the parameterless constructor leaves every field null or zero
	/// until InitData replaces the instance.
	/// </summary>
	class BELNELIOData
	{

		public string m_strAppID;
		public string m_strAdrHostIP; 
		public int m_nPort;
		public int m_nChanneID;
		public string m_strChannelName;
		public string m_strMac;
		public string m_strIPAdress;
		public string m_strDeviceName;
		public string m_strIMEI;
		public string m_strOS;

		public BELNELIOData()
		{

		}

		public BELNELIOData(string strAppID, string strAdrIP, int nPort, int nChannelID, string strChannelName, string strMac, string strIPAdr, string strDeviceName, string strIMEI,string strOS)
		{
			m_strAppID = strAppID;
			m_strAdrHostIP = strAdrIP;
			m_nPort = nPort;
			m_nChanneID = nChannelID;
			m_strChannelName = strChannelName;
			m_strMac = strMac;
			m_strIPAdress = strIPAdr;
			m_strDeviceName = strDeviceName;
			m_strIMEI = strIMEI;
			m_strOS = strOS;

			// In the macOS or Windows editor the caller's channel and device values are replaced,
			// so editor packets carry channel 10001 and source "debug"; app ID, host and port keep
			// the caller's values.
			if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor)
			{
				m_nChanneID = 10001;
				m_strChannelName = "debug";
				m_strMac = "windows";
				m_strIPAdress = "windows";
				m_strDeviceName = "windows";
				m_strIMEI = "windows";
				m_strOS = "windows";
			}
		}

	}


	class BELNELIODataTools
	{

		/// <summary>
		/// Created on first access and reused for every later call.
		/// </summary>
		public static BELNELIODataTools Instance
		{
			get
			{
				if (m_Instance == null)
				{

					m_Instance = new BELNELIODataTools();

				}

				return m_Instance;

			}
		}

		public void InitData(string strAppID, string strAdrIP, int nPort, int nChannelID, string strChannelName, string strMac, string strIPAdr, string strDeviceName, string strIMEI, string strOS, int nTime, bool isSetup)
		{
			// The new settings replace the old ones even if host resolution below fails.
			m_belnelioData = new BELNELIOData(strAppID, strAdrIP, nPort, nChannelID, strChannelName, strMac, strIPAdr, strDeviceName, strIMEI, strOS);

			// A repeated InitData closes the earlier socket before opening a new one.
			if (m_Socket != null)
			{
				m_Socket.Close();
				m_Socket = null;
			}
	
			AddressFamily eIPType = AddressFamily.InterNetwork;
			string newIp = "";

			// Stays true for a literal IP, whose final address is re-parsed from newIp at 179.
			bool isHostAdr = true;

			IPAddress hostadr = null;
			IPAddress.TryParse(m_belnelioData.m_strAdrHostIP,out hostadr);

			// Not a literal IP, so it is treated as a host name and the first DNS address and its
			// family are used. If DNS throws or returns no addresses, isHostAdr stays true and
			// newIp is still empty, so the parse at 179 yields null and the error at 184 is
			// logged.
			if (hostadr == null)
			{
				IPHostEntry host = null;
				try
				{
					host = Dns.GetHostEntry(m_belnelioData.m_strAdrHostIP);

					if (host.AddressList != null && host.AddressList.Length > 0)
					{
						// Clearing isHostAdr keeps this resolved address from being overwritten at
						// 179.
						hostadr = host.AddressList[0];
						
						eIPType = hostadr.AddressFamily;
						isHostAdr = false;
					}
				}
				catch
				{

				}
			}
			else
			{
				// May swap in a different address and report IPv6; otherwise returns the input
				// unchanged with IPv4.
				GetIpType(m_belnelioData.m_strAdrHostIP, m_belnelioData.m_nPort.ToString(), out newIp, out eIPType);
	        }

			if (isHostAdr)
			{
				IPAddress.TryParse(newIp, out hostadr);
			}

			if (hostadr == null)
			{
				Debug.LogError("EZSDKDA:IPAdd == null");
				return;
			}

			m_IPEnd = new IPEndPoint(hostadr, m_belnelioData.m_nPort);

			// The socket's family must match the endpoint's, or SendTo to an endpoint of the other
			// family fails.
			m_Socket = new Socket(eIPType, SocketType.Dgram, ProtocolType.Udp);

			if (m_Socket != null)
			{
				// Port 0 lets the OS pick a free local port on any local address.
				if (eIPType == AddressFamily.InterNetworkV6)
				{
					// IPv6
					m_Socket.Bind(new IPEndPoint(IPAddress.IPv6Any, 0));
				}
				else 
				{
					// IPv4
				    m_Socket.Bind(new IPEndPoint(IPAddress.Any, 0));
				}
			}

			// With isSetup false, init only stores settings and opens the socket.
			if (isSetup)
			{
				InstallData(nTime);
			}
		}
		/// <summary>
		/// UTF-8 encodes the message and sends it as one datagram; no reply is read, and a send
		/// exception is logged and the message dropped.
		/// </summary>
		private void SocketSendMsg(string strMsg)
		{

			byte[] SendtoDA = Encoding.UTF8.GetBytes(strMsg);

			if (SendtoDA == null || SendtoDA.Length <= 0)
			{
				Debug.LogError("EZDA=SendData");
				return;
			}


			if (m_Socket != null)
			{
				try
				{
					m_Socket.SendTo(SendtoDA, SendtoDA.Length, SocketFlags.None, m_IPEnd);
				}
				catch
				{
					Debug.LogError("EZDA1=SendData");
				}
			}
		}

		//-----------------------------------------------------装包数据
		public void InstallData(int nTime)
		{

			// GetJsonData serialises whatever the shared lists hold, so each packet starts by
			// clearing them.
			ClearEventType();

			AddEventType("table_name", "setup");
			AddEventType("version", "v1");
			AddEventTypeInt("time", nTime);
			AddEventTypeInt("channel", m_belnelioData.m_nChanneID);
			AddEventType("source", m_belnelioData.m_strChannelName);
			AddEventType("device", m_belnelioData.m_strDeviceName);
			AddEventType("system", m_belnelioData.m_strOS);
			AddEventType("imei", m_belnelioData.m_strIMEI);
			AddEventType("mac", m_belnelioData.m_strMac);
			AddEventType("ip", m_belnelioData.m_strIPAdress);


			SocketSendMsg(GetJsonData());
		}

		//-----------------------------------------------------注册数据
		public void RegistData(int nTime, string strUID, string strOpenID)
		{

			// A "regist" packet, e.g. nTime 100 gives data with "time":100 plus uid, openid,
			// channel, mac and ip.
			ClearEventType();

			AddEventType("table_name", "regist");
			AddEventType("version", "v1");
			AddEventTypeInt("time", nTime);
			AddEventType("uid", strUID);
			AddEventType("openid", strOpenID);
			AddEventTypeInt("channel", m_belnelioData.m_nChanneID);
			AddEventType("mac", m_belnelioData.m_strMac);
			AddEventType("ip", m_belnelioData.m_strIPAdress);

			SocketSendMsg(GetJsonData());
		}

		public void EventData(int nTime, string strRoleID, int nServerID, string strEventName, string strEventValue, string strUID, int nTimes)
		{

			// strUID is empty and nTimes is 1 when the wrapper's defaults are used; both are still
			// sent.
			ClearEventType();

			AddEventType("table_name", "stubs");
			AddEventType("version", "v1");
			AddEventTypeInt("time", nTime);
			AddEventType("rid", strRoleID);
			AddEventTypeInt("zone", nServerID);
			AddEventTypeInt("channel", m_belnelioData.m_nChanneID);
			AddEventType("action", strEventName);
			AddEventType("value", strEventValue);
			AddEventType("uid", strUID);
			AddEventTypeInt("times", nTimes);

			SocketSendMsg(GetJsonData());
		}

		/// <summary>
		/// Empties both field lists before a new packet is built.
		/// </summary>
		public void ClearEventType()
		{

			if (m_listEventType.Count > 0)
			{

				m_listEventType.Clear();
			}

			if (m_listEventTypeInt.Count > 0)
			{

				m_listEventTypeInt.Clear();
			}
		}

		private void AddEventType(string strName, string strValue)
		{
			
			m_listEventType.Add(new EventType(strName, strValue));
		}

		private void AddEventTypeInt(string strName, int nValue)
		{

			m_listEventTypeInt.Add(new EventTypeInt(strName, nValue));
		}

		private List<EventType> GetListEventType()
		{

			return m_listEventType;
		}

		private List<EventTypeInt> GetListEventTypeInt()
		{

			return m_listEventTypeInt;
		}

		/// <summary>
		/// Builds {"appid":..., "data":{...}}: string fields first, then integer fields. A repeated
		/// name keeps its last write, so an integer field would replace a string field of the same
		/// name.
		/// </summary>
		public string GetJsonData()
		{
			JsonData dataData = new JsonData();

			List<EventType> listEventType = GetListEventType();

			List<EventTypeInt> listEventTypeInt = GetListEventTypeInt();

			for (int i = 0; i < listEventType.Count; i++)
			{

				EventType curData = listEventType[i];

				dataData[curData.m_strName] = curData.m_strValue;
				
			}

			for (int i = 0; i < listEventTypeInt.Count; i++)
			{

				EventTypeInt curData = listEventTypeInt[i];

				dataData[curData.m_strName] = curData.m_nValue;
			}

			JsonData jSonData = new JsonData();

			jSonData["appid"] = m_belnelioData.m_strAppID;

			jSonData["data"] = dataData;

			return jSonData.ToJson();
		}

		/// <summary>
		/// Defaults to the input address and IPv4, then expects "address&amp;&amp;type" from
		/// GetIPv6; only a second part equal to "ipv6" replaces them, e.g. "::1&amp;&amp;ipv6"
		/// gives "::1" and InterNetworkV6. Other types, a result with no "&amp;&amp;", or any
		/// exception keep the defaults.
		/// </summary>
		public void GetIpType(string strIP, string strPort, out string strNewIp, out AddressFamily eIPType)
		{
			strNewIp = strIP;

			eIPType = AddressFamily.InterNetwork;
			try
			{				
				string sIpInfo = GetIPv6(strIP, strPort);

				if (!string.IsNullOrEmpty(sIpInfo))
				{
					string[] p = Regex.Split(sIpInfo, "&&");
					if (p != null && p.Length >= 2)
					{			
						string sIpType = p[1];
						if (sIpType == "ipv6")
						{
							strNewIp = p[0];
							eIPType = AddressFamily.InterNetworkV6;
						}
					}
				}
			}
			catch (System.Exception)
			{
			}
		}
		
		/// <summary>
		/// Source of the "address&amp;&amp;type" string parsed by GetIpType.
		/// </summary>
		private static string GetIPv6(string strIP, string strPort)
		{
			return "";
		}

		/// <summary>
		/// Non-null from the start, so packet methods can read its fields even before InitData.
		/// </summary>
		private BELNELIOData m_belnelioData = new BELNELIOData();

		/// <summary>
		/// Null until InitData succeeds; SocketSendMsg skips sending while it is null.
		/// </summary>
		private Socket m_Socket = null;

		private IPEndPoint m_IPEnd = null;

		/// <summary>
		/// Scratch lists shared by every packet method; one packet is built and sent at a time.
		/// </summary>
		private List<EventType> m_listEventType = new List<EventType>();

		private List<EventTypeInt> m_listEventTypeInt = new List<EventTypeInt>();

		private static BELNELIODataTools m_Instance = null;
	}
    
}
