/*
 * Accepts HTTP requests on a port and hands each one to the ProcessRequest handlers on a fixed
 * pool of background threads. Start binds the listener. One thread then blocks on GetContext and
 * pushes each context onto a queue guarded by its own lock, and the workers wait on that lock and
 * take contexts in arrival order. Stop tells the workers to quit and stops the listener, which
 * also ends the listening loop.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;

namespace HotelRestPrintServer
{
    /// <summary>
    /// Listens for the stations' requests; one thread queues them and the workers raise ProcessRequest for each.
    /// The handler writes and closes the response.
    /// </summary>
    public class HttpServer : IDisposable
    {
        private HttpListener listener;
        private Thread listenerThread;
        private Thread[] workers;
        /// <summary>
        /// Shared by the listening thread and the workers; every read and write happens under a
        /// lock on this queue, which is also the object the Monitor waits and pulses on.
        /// </summary>
        private Queue<HttpListenerContext> queue;
        private bool stopping;

        public event Action<HttpListenerContext> ProcessRequest;

        public HttpServer(int handlers)
        {
            this.listener = new HttpListener();
            this.workers = new Thread[handlers];
            this.queue = new Queue<HttpListenerContext>();
        }

        public void Start(int port)
        {
            // The + wildcard accepts requests for any host name on this port.
            this.listener.Prefixes.Add("http://+:" + port + "/");
            this.listener.Start();

            this.listenerThread = new Thread(this.Listen);
            this.listenerThread.IsBackground = true;
            this.listenerThread.Start();

            for (int i = 0; i < this.workers.Length; i++)
            {
                this.workers[i] = new Thread(this.Work);
                this.workers[i].IsBackground = true;
                this.workers[i].Start();
            }
        }

        public void Stop()
        {
            lock (this.queue)
            {
                this.stopping = true;
                // PulseAll rather than Pulse, so every waiting worker wakes and sees stopping.
                Monitor.PulseAll(this.queue);
            }
            this.listener.Stop();
        }

        public void Dispose()
        {
            this.Stop();
            this.listener.Close();
        }

        private void Listen()
        {
            while (this.listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = this.listener.GetContext();
                }
                catch (Exception)
                {
                    continue; //Stop ends GetContext
                }

                lock (this.queue)
                {
                    this.queue.Enqueue(context);
                    Monitor.Pulse(this.queue);
                }
            }
        }

        private void Work()
        {
            while (true)
            {
                HttpListenerContext context;
                lock (this.queue)
                {
                    while (this.queue.Count == 0 && !this.stopping) Monitor.Wait(this.queue);
                    if (this.stopping) return;
                    context = this.queue.Dequeue();
                }

                Action<HttpListenerContext> handler = this.ProcessRequest;
                if (handler != null) handler(context);
            }
        }
    }
}
