using System.Management;
using System.Net.NetworkInformation;
using System.Windows.Forms;
using Zed.Utilities;
using Zed.PhysicalInventories;
using Zed.Products;
using Zed.GlobalStructures;
using Zed.QuickBooks;
using Microsoft.Win32;

namespace BarcodeInvoices
{
}
