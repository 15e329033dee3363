/*
 * Adds a settable Prism ModuleManager property to the partial GenerateReportCommand class; this
 * part of the class never assigns or reads it.
 */
using System;
using TORBEBEX.ApplicationLogger;
using TORBEBEX.Desktop.Common;
using TORBEBEX.Desktop.Common.CustomEvents;
using Microsoft.Practices.Prism.Modularity;
using ServiceStack.Text;
using TorbebexLogger = TORBEBEX.ApplicationLogger.TorbebexLogger;

namespace TORBEBEX.MenuModule.ViewModels.Commands
{
  public partial class GenerateReportCommand : BaseCommand
  {
    public ModuleManager ModuleManager { get; set; }
  }
}
