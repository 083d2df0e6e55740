/*
 * Printing contract for a plug-in form: flags for whether print and preview are enabled, both
 * actions, and page settings.
 */
using System.Drawing.Printing;

namespace DalleRex.PlugIn
{
    public interface IPlugInFormPrinting
    {
        bool EnableFilePrint { get; }
        bool EnableFilePrintPreview { get; }
        
        void Print();
        void PrintPreview();
        PageSettings PrinterSettings { get; set; }
    }
}
