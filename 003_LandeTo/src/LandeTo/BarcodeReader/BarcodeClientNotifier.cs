/*
 * Fans barcode scans from several readers out to one client. StartListening starts each reader and
 * hooks its BarcodeScanned event. Each scan is then handed to a thread-pool call through
 * BeginInvoke, where a shared AutoResetEvent lets only one client.BarcodeScanned run at a time.
 * After that call, the notifier's own BarcodeScanned event is raised. StopListening unhooks and
 * stops the running readers, so readers added or removed later are only affected the next time
 * either method runs.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace LandeTo.BarcodeReader
{
    public class BarcodeClientNotifier
    {
        public EventHandler<BarcodeReaderEventArgs> BarcodeScanned;
        List<IBarcodeReader> BarcodeReaders;
        IBarcodeEventReceiverClient client;
        /// <summary>
        /// Static, so all notifiers share one gate, and each constructor replaces it with a new
        /// signalled one.
        /// </summary>
        static AutoResetEvent BarcodeProcessingEvent;

        private delegate void ProcessNewBarcodeDel(BarcodeReaderEventArgs e);
        /// <summary>
        /// True when at least one reader reports running; false for an empty list.
        /// </summary>
        public bool IsRunning
        {
            get
            {
                foreach (IBarcodeReader reader in BarcodeReaders)
                    if (reader.IsRunning)
                        return true;
                return false;
            }
        }

        public IBarcodeEventReceiverClient BarcodeClient
        {
            get { return client; }
        }
        public BarcodeClientNotifier(IBarcodeEventReceiverClient Client, IBarcodeReader[] scanners)
        {
            // Created signalled, so the first scan passes the gate without waiting.
            BarcodeProcessingEvent = new AutoResetEvent(true);
            BarcodeReaders = new List<IBarcodeReader>();
            client = Client;
            BarcodeReaders.AddRange(scanners);
        }
        public BarcodeClientNotifier(IBarcodeEventReceiverClient Client)
            : this(Client, new USBBarcodeScanner[] { new USBBarcodeScanner()})
        {
        }
        public void RegisterBarcodeScanner(IBarcodeReader scanner)
        {
            BarcodeReaders.Add(scanner);
        }

        public void UnRegisterBarcodeScanner(IBarcodeReader scanner)
        {
            BarcodeReaders.Remove(scanner);
        }
        /// <summary>
        /// Readers already running are skipped, so their handler is not added a second time; a
        /// reader that fails to start makes the result false, but the loop still tries the rest.
        /// </summary>
        public bool StartListening()
        {
            bool success = true;
            foreach (IBarcodeReader reader in BarcodeReaders)
            {
                if (reader.IsRunning) continue;
                if (reader.Start())
                    reader.BarcodeScanned += new EventHandler<BarcodeReaderEventArgs>(scanner_BarcodeScanned);
                else success = false;
            }
            return success;
        }

        public void StopListening()
        {
            foreach (IBarcodeReader reader in BarcodeReaders)
            {
                if (!reader.IsRunning) continue;
                // A new delegate for the same method and target compares equal, so this removes
                // the one added in StartListening.
                reader.BarcodeScanned -= new EventHandler<BarcodeReaderEventArgs>(scanner_BarcodeScanned);
                reader.Stop();
            }
        }

        void ProcessNewBarcode(BarcodeReaderEventArgs e)
        {
            // Blocks while another scan is still inside the client call.
            BarcodeProcessingEvent.WaitOne();
            BarcodeProcessingEvent.Reset();
            try
            {
                client.BarcodeScanned(e);
            }
            finally
            {
                // The gate is released also when the client throws, and before listeners are told,
                // so the next scan may already be running when this event fires.
                BarcodeProcessingEvent.Set();
            }
            if (BarcodeScanned != null)
                BarcodeScanned(this, e);
        }

        void NewBarcodeProcessed(IAsyncResult iar)
        {
            ProcessNewBarcodeDel d = (ProcessNewBarcodeDel)iar.AsyncState;
            // EndInvoke completes the asynchronous call and passes on any exception the client
            // threw; that scan is dropped, as nothing on this pool thread could handle it.
            try
            {
                d.EndInvoke(iar);
            }
            catch (Exception)
            {
            }
        }


        void scanner_BarcodeScanned(object sender, BarcodeReaderEventArgs e)
        {
            ProcessNewBarcodeDel d = new ProcessNewBarcodeDel(ProcessNewBarcode);
            // The delegate itself is passed as state so NewBarcodeProcessed can call EndInvoke on
            // it.
            d.BeginInvoke(e, new AsyncCallback(NewBarcodeProcessed), d);
        }



    }

}
