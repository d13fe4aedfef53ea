/*
 * Exercises the OCS message queue and the command classes together. Enqueue frames a request with
 * a byte token and a command byte. IncomingMessage parses that frame back into token, command and
 * payload. DequeueSuccess matches a reply to its pending request by token. Further tests cover
 * timeout events, places freed by timed-out requests, byte tokens not reused while a request is
 * pending, and request and response round trips. The tests run one at a time.
 */
using System;
using System.Text;
using System.Threading;
using MobileCash.Shared.Commands;
using MobileCash.Shared.Config;
using OCSWrapperShared;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CashMobile.Tests
{
    public class LibraryTests
    {
        [Fact]
        public void L1_CommandIsFramedAndItsReplyDequeuedByToken()
        {
            var queue = new OCSMessageQueueHandler();
            var request = new CargaMesaRequest(1, 12, 3);
            OCSMessage sent = queue.Enqueue("mesa-12", request, (t, c, j) => { });

            // The raw frame bytes from Enqueue are parsed back, and their token, command and
            // payload must match what was sent.
            var frame = new IncomingMessage(sent.MessageData);
            Assert.Equal(sent.ByteToken, frame.TokenByte);
            Assert.Equal(CommandTypes.CargaMesaRequest, frame.CommandByte);
            Assert.Equal(12, CargaMesaRequest.Deserialize(frame.Data).NumMesa);

            // DequeueSuccess hands back the very object that was enqueued and removes it. The
            // buffer then holds 0 entries, and a second dequeue with the same token gives null.
            Assert.Same(sent, queue.DequeueSuccess(frame.TokenByte));
            Assert.Equal(0, queue.BufferSize);
            Assert.Null(queue.DequeueSuccess(frame.TokenByte));
            // A one-byte array is too short to be a frame and is rejected.
            Assert.Throws<ArgumentOutOfRangeException>(() => new IncomingMessage(new byte[] { 1 }));
        }

        [Fact]
        public void L1_TimeoutIsRaisedWhenNoReplyComes()
        {
            var fired = new ManualResetEventSlim();
            CommandTimeoutEventArgs args = null;
            var queue = new OCSMessageQueueHandler();
            OCSMessage sent = queue.Enqueue("mesa-5", new CargaMesaRequest(1, 5, 0), (t, c, j) => { }, 1);
            // The handler is subscribed only after Enqueue, with 1 passed as the last argument.
            // The test waits up to 5000 ms for the event.
            sent.OnTimeout += e => { args = e; fired.Set(); };

            Assert.True(fired.Wait(5000));
            Assert.Equal("mesa-5", args.Token);
            Assert.True(sent.TimeoutOccurred);
            // After the timeout, the string token "mesa-5" is still taken, so enqueuing under it
            // again throws DuplicateTokenException.
            Assert.Throws<DuplicateTokenException>(() => queue.Enqueue("mesa-5", new CargaPlanosRequest(0), (t, c, j) => { }));
        }

        [Fact]
        public void L1_TimedOutRequestsGiveTheirPlaceBack()
        {
            // The queue is built with 5, and five requests are enqueued with 0 as the last
            // argument. After a 500 ms sleep a sixth enqueue succeeds and can be dequeued, so
            // timed-out entries have given their places back.
            var queue = new OCSMessageQueueHandler(5);
            for (int i = 0; i < 5; i++)
            {
                queue.Enqueue("perdida-" + i, new CargaPlanosRequest(i), (t, c, j) => { }, 0);
            }
            Thread.Sleep(500);

            OCSMessage next = queue.Enqueue("nueva", new CargaPlanosRequest(9), (t, c, j) => { });
            Assert.Same(next, queue.DequeueSuccess(next.ByteToken));
        }

        [Fact]
        public void L1_ByteTokenOfAPendingRequestIsNotHandedOutAgain()
        {
            var queue = new OCSMessageQueueHandler();
            OCSMessage pending = queue.Enqueue("pendiente", new CargaPlanosRequest(0), (t, c, j) => { });
            // The test runs 300 enqueue and dequeue cycles, more than a byte can count, while
            // "pendiente" stays outstanding. The final assert shows its byte token was never
            // handed to another request.
            for (int i = 0; i < 300; i++)
            {
                OCSMessage quick = queue.Enqueue("rapida-" + i, new CargaPlanosRequest(i), (t, c, j) => { });
                Assert.Same(quick, queue.DequeueSuccess(quick.ByteToken));
            }

            Assert.Same(pending, queue.DequeueSuccess(pending.ByteToken));
        }

        [Fact]
        public void L2_RequestAndResponseSurviveTheRoundTrip()
        {
            var back = CargaMesaRequest.Deserialize(new CargaMesaRequest(2, 7, 4).GetContent());
            Assert.Equal((2, 7, 4), (back.CodLocal, back.NumMesa, back.CentroVenta));

            var answer = new MesaBloqueadaResponse(3);
            // Deserialize takes a string here, so the UTF-8 bytes from GetContent are decoded
            // first.
            Assert.Equal(3, MesaBloqueadaResponse.Deserialize(Encoding.UTF8.GetString(answer.GetContent())).Bloqueada);

            // An empty byte array and a whitespace-only string both throw ArgumentNullException.
            Assert.Throws<ArgumentNullException>(() => CargaMesaRequest.Deserialize(new byte[0]));
            Assert.Throws<ArgumentNullException>(() => CargaMesaRequest.Deserialize(" "));
        }

        [Fact]
        public void L2_RequestsWithTheTerminalConfigurationAreReadBack()
        {
            // These values are read back through Cfg_Tpv after each round trip, which shows the
            // configuration travels inside the serialized content.
            var cfg = new ConfigTpv { CodigoLocal = 4, CentroVenta = 2 };

            Assert.Equal(2, CargaCodBarrasRequest.Deserialize(new CargaCodBarrasRequest(4, cfg).GetContent()).Cfg_Tpv.CentroVenta);
            Assert.Equal(2, CargaExtraCaRequest.Deserialize(new CargaExtraCaRequest(4, 2, cfg).GetContent()).Cfg_Tpv.CentroVenta);
            Assert.Equal(2, CargaExtraCuRequest.Deserialize(new CargaExtraCuRequest(4, cfg).GetContent()).Cfg_Tpv.CentroVenta);
            Assert.Equal(2, CargaGrupCaRequest.Deserialize(new CargaGrupCaRequest(4, 2, cfg).GetContent()).Cfg_Tpv.CentroVenta);
            Assert.Equal(4, CargaGrupCuRequest.Deserialize(new CargaGrupCuRequest(4, cfg).GetContent()).Cfg_Tpv.CodigoLocal);
        }
    }
}
