using System;
using COMEventHandler;
using Interop.QBFC8;
using Session_Framework;
using Xunit;
using ZenteTro;

namespace Tests
{
    /// <summary>
    /// The rules under the add-in's QuickBooks work, through its own classes: the one session manager
    /// reopens what its callers end, a refused request is an error, and a menu event runs only the
    /// item whose tag it carries.
    /// </summary>
    public class LandeToSessionTests
    {
        [Fact]
        public void TheSessionManagerReopensWhatItsCallersEnd()
        {
            InCompany(() =>
            {
                SessionManager sessionMgr = SessionManager.getInstance();
                IMsgSetRequest request = sessionMgr.getMsgSetRequest();
                request.AppendCompanyQueryRq();
                Assert.False(sessionMgr.doRequests(ref request));
                sessionMgr.endSession();
                sessionMgr.closeConnection();

                Assert.Same(sessionMgr, SessionManager.getInstance());
                request = sessionMgr.getMsgSetRequest();
                request.AppendCompanyQueryRq();
                Assert.False(sessionMgr.doRequests(ref request));
                Assert.NotNull(sessionMgr.getResponse(0));
            });
        }

        [Fact]
        public void ARefusedRequestIsAnError()
        {
            InCompany(() =>
            {
                SessionManager sessionMgr = SessionManager.getInstance();
                IMsgSetRequest request = sessionMgr.getMsgSetRequest();
                IInvoiceMod stale = request.AppendInvoiceModRq();
                stale.TxnID.SetValue("12A-1709301600");
                stale.EditSequence.SetValue("1");
                Assert.True(sessionMgr.doRequests(ref request));
            });
        }

        [Fact]
        public void AMenuEventWithAnotherTagRunsNoItem()
        {
            InformManager.SubscribeToQBUIExtensionEvents(GlobalQBEventHandler.SingletonInstance.HandleMenuEvents);
            new EventHandlerObj().inform("<?xml version=\"1.0\"?><QBXML><QBXMLEvents><UIExtensionEvent><EventTag>1</EventTag>" +
                "<CurrentWindow><TxnType>Invoice</TxnType><TxnID>12A-1709301600</TxnID></CurrentWindow></UIExtensionEvent></QBXMLEvents></QBXML>");
            Assert.Null(GlobalQBEventHandler.SingletonInstance.CurrentMenuEvent);
        }

        static void InCompany(Action test)
        {
            using (var host = new LandeToHost())
            {
                Environment.SetEnvironmentVariable("QB_COMPANY_FILE", host.Company);
                try
                {
                    test();
                }
                finally
                {
                    SessionManager.getInstance().closeConnection();
                    Environment.SetEnvironmentVariable("QB_COMPANY_FILE", null);
                }
            }
        }
    }
}
