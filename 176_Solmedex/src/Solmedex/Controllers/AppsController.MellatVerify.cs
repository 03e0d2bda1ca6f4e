/*
 * Sends a payment order's verify and settle calls to the bank gateway, turning string arguments
 * into numbers and returning the gateway's reply as a string. Any failure, including a parse
 * error, comes back as message text instead of an exception, so callers must tell replies from
 * errors by the text.
 */
using System;
using System.Web;
using System.Web.Mvc;

using System.Web.Security;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using Solmedex.BankMellat;

namespace Solmedex.Controllers
{
    public partial class AppsController : Controller
    {

        protected string VerifyRequest(string terminalID, string user, string pass, string SaleOrderId, string SaleReferenceId)
        {
            try
            {
                PaymentGatewayClient objbpPaymentGateway = new PaymentGatewayClient();
                // SaleOrderId fills both order-id arguments; a non-numeric argument throws
                // FormatException, which the catch turns into text.
                return objbpPaymentGateway.bpVerifyRequest(long.Parse(terminalID), user, pass, long.Parse(SaleOrderId), long.Parse(SaleOrderId), long.Parse(SaleReferenceId));
            }
            catch (Exception ex)
            {
                return "Error: " + ex.Message;
            }
        }

        protected string SettleRequest(string terminalID, string user, string pass, string SaleOrderId, string SaleReferenceId)
        {
            string settleRequestResultData = "";
            try
            {
                PaymentGatewayClient objbpPaymentGateway = new PaymentGatewayClient();
                settleRequestResultData = objbpPaymentGateway.bpSettleRequest(long.Parse(terminalID), user, pass, long.Parse(SaleOrderId), long.Parse(SaleOrderId), long.Parse(SaleReferenceId));

            }
            catch (Exception ex)
            {
                // This prefix differs from VerifyRequest's "Error: ", which marks which step
                // failed.
                settleRequestResultData = "Settle Error: " + ex.Message;
            }
            return settleRequestResultData;
        }

    }
}
