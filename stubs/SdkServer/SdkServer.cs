// Stand-in for the BELNELIO SDK's server (sign-in checks, orders, payment checks, account binding) and for
// its UDP analytics collector. HTTP GET on 127.0.0.1 answers JSON computed from the query; the billing part
// answers unpaid unless the caller sets m_isPaid. A console program, or started in-process by the example and the tests.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Web;

namespace zenderix.server
{
    public class SdkServer
    {
        public int m_nHttpPort;
        public int m_nUdpPort;
        public bool m_isPaid = false;
        public List<string> m_listDatagram = new List<string>();

        HttpListener m_http = new HttpListener();
        UdpClient m_udp;
        Dictionary<string, string> m_dictProductMoney = new Dictionary<string, string> { { "gem60", "0.99" }, { "gem300", "4.99" } };
        Dictionary<string, string> m_dictTokenOpenID = new Dictionary<string, string>();
        HashSet<string> m_setBindOpenID = new HashSet<string>();
        Dictionary<string, bool> m_dictOrderUsed = new Dictionary<string, bool>();

        //0 = a free port
        public SdkServer(int nHttpPort, int nUdpPort)
        {
            if (nHttpPort == 0)
            {
                TcpListener tcp = new TcpListener(IPAddress.Loopback, 0);
                tcp.Start();
                nHttpPort = ((IPEndPoint)tcp.LocalEndpoint).Port;
                tcp.Stop();
            }
            m_nHttpPort = nHttpPort;
            m_http.Prefixes.Add("http://127.0.0.1:" + nHttpPort + "/");
            m_http.Start();
            m_udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, nUdpPort));
            m_nUdpPort = ((IPEndPoint)m_udp.Client.LocalEndPoint).Port;
            new Thread(ServeHttp) { IsBackground = true }.Start();
            new Thread(ServeUdp) { IsBackground = true }.Start();
        }

        public static void Main(string[] args)
        {
            SdkServer server = new SdkServer(args.Length > 0 ? int.Parse(args[0]) : 0, args.Length > 1 ? int.Parse(args[1]) : 0);
            Console.WriteLine("SdkServer: http://127.0.0.1:" + server.m_nHttpPort + " udp 127.0.0.1:" + server.m_nUdpPort);
            Thread.Sleep(Timeout.Infinite);
        }

        void ServeHttp()
        {
            while (true)
            {
                HttpListenerContext context = m_http.GetContext();
                string strJson = Answer(context.Request.Url.AbsolutePath, HttpUtility.ParseQueryString(context.Request.Url.Query));
                Console.WriteLine("SdkServer: " + context.Request.Url + " -> " + strJson);
                if (strJson == null)
                {
                    context.Response.StatusCode = 404;
                }
                else
                {
                    context.Response.OutputStream.Write(Encoding.UTF8.GetBytes(strJson));
                }
                context.Response.Close();
            }
        }

        void ServeUdp()
        {
            while (true)
            {
                IPEndPoint from = null;
                string strText = Encoding.UTF8.GetString(m_udp.Receive(ref from));
                Console.WriteLine("SdkServer udp: " + strText);
                lock (m_listDatagram)
                {
                    m_listDatagram.Add(strText);
                }
            }
        }

        string Answer(string strPath, NameValueCollection query)
        {
            Dictionary<string, string> dictAnswer = new Dictionary<string, string>();
            string strOpenID = query["openid"];
            string strBindOpenID = query["ez_token"] == null ? null : m_dictTokenOpenID.GetValueOrDefault(query["ez_token"]);
            string strOrderID = query["order_id"];
            if (strPath == "/login")
            {
                if (string.IsNullOrEmpty(strOpenID))
                {
                    return Result("openid error");
                }
                dictAnswer["channel"] = query["channel"] ?? "";
                dictAnswer["openid"] = strOpenID;
                dictAnswer["ez_openid"] = "ez" + Hash("openid" + strOpenID);
                dictAnswer["ez_token"] = Hash("token" + strOpenID);
                dictAnswer["ts"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString();
                dictAnswer["key_index"] = "1";
                dictAnswer["ezbind_num"] = m_setBindOpenID.Contains(strOpenID) ? "1" : "0";
                m_dictTokenOpenID[dictAnswer["ez_token"]] = strOpenID;
            }
            else if (strPath == "/bind" || strPath == "/unbind")
            {
                if (strBindOpenID == null)
                {
                    return Result("ez_token error");
                }
                if (strPath == "/unbind")
                {
                    m_setBindOpenID.Remove(strBindOpenID);
                }
                else if (!m_setBindOpenID.Add(strBindOpenID))
                {
                    return Result("account has bind");
                }
            }
            else if (strPath == "/pay/create_order")
            {
                if (!m_dictProductMoney.ContainsKey(query["productid"] ?? ""))
                {
                    return Result("product_id error");
                }
                dictAnswer["order_id"] = "order" + (m_dictOrderUsed.Count + 1);
                dictAnswer["pay_money"] = m_dictProductMoney[query["productid"]];
                m_dictOrderUsed[dictAnswer["order_id"]] = false;
            }
            else if (strPath == "/pay/verify")
            {
                if (strOrderID == null || !m_dictOrderUsed.ContainsKey(strOrderID))
                {
                    return Result("order_id error");
                }
                if (m_dictOrderUsed[strOrderID])
                {
                    return Result("order is used");
                }
                if (!m_isPaid)
                {
                    return Result("unpaid");
                }
                m_dictOrderUsed[strOrderID] = true;
                dictAnswer["order_id"] = strOrderID;
            }
            else
            {
                return null;
            }
            dictAnswer["result"] = "success";
            return JsonSerializer.Serialize(dictAnswer);
        }

        static string Result(string strResult)
        {
            return JsonSerializer.Serialize(new Dictionary<string, string> { { "result", strResult } });
        }

        static string Hash(string str)
        {
            return Convert.ToHexStringLower(SHA256.HashData(Encoding.UTF8.GetBytes(str))).Substring(0, 16);
        }
    }
}
