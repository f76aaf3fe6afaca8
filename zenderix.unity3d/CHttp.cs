/*
 * Runs HTTP GETs on background threads and queues each result with its callback in a locked list.
 * Update then runs the queued callbacks on whichever thread calls it, so callbacks never run until
 * Update is called. Callbacks fire in the order requests finish, not the order they were issued.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
namespace zenderix.unity3d
{
    internal static class CHttp {
        //应答队列，主线程Update时回调
        static List<KeyValuePair<Action<string>, string>> m_listAnswer = new List<KeyValuePair<Action<string>, string>>();

        //工作线程GET，返回内容；超时、出错或非成功状态返回"-1"
        public static void CHttpRequest(string strUrl, Action<string> cb, int nTimeOut)
        {
            // Each request gets its own new thread.
            Thread thread = new Thread(() => {
                string strText = "-1";
                try {
                    using (HttpClient http = new HttpClient()) {
                        // nTimeOut is in milliseconds. On a timeout, .Result throws, the exception
                        // is caught, and "-1" is kept.
                        http.Timeout = TimeSpan.FromMilliseconds(nTimeOut);
                        HttpResponseMessage response = http.GetAsync(strUrl).Result;
                        // A 404 yields "-1", while a 200 with an empty body yields "".
                        if (response.IsSuccessStatusCode) {
                            strText = response.Content.ReadAsStringAsync().Result;
                        }
                    }
                } catch (Exception) {
                }
                lock (m_listAnswer) {
                    m_listAnswer.Add(new KeyValuePair<Action<string>, string>(cb, strText));
                }
            });
            // As a background thread, a pending request does not keep the process alive.
            thread.IsBackground = true;
            thread.Start();
        }

        public static void Update()
        {
            List<KeyValuePair<Action<string>, string>> listAnswer;
            lock (m_listAnswer) {
                // The list is copied and cleared under the lock, and the callbacks run outside it.
                // This lets a callback start a new request without blocking; that request's answer
                // waits for the next Update.
                listAnswer = new List<KeyValuePair<Action<string>, string>>(m_listAnswer);
                m_listAnswer.Clear();
            }
            foreach (KeyValuePair<Action<string>, string> answer in listAnswer) {
                answer.Key(answer.Value);
            }
        }
    }
}
