/*
 * Contract the queue view model uses to read a snapshot and to stop or clear scanning.
 */
using System.Net.Sockets;
using TORBEBEX.Core.BOL.Managers;

namespace TORBEBEX.OptionsScanQueueModule.Services
{
   public interface IOptionsScanQueueService
    {
       DiscoveringQueue GetDiscoveringQueue();
       void ClearQueue();
       void StopScanning();
    }
}
