/*
 * Starts or stops the Windows service "Renbelix.Service" based on the first command-line argument,
 * showing an error dialog if the start or stop call throws. No argument or "Start" starts it, but
 * only when it is stopped. "Stop" stops it only when it is running or start-pending, and any other
 * argument does nothing.
 */
using System;
using System.ServiceProcess;

namespace Renbelix.Vista.StarterRT
{
    public class Start
    {
        [STAThread]
        static void Main(string[] action)
        {

            ServiceController myServiceController = new ServiceController("Renbelix.Service");

            // The match is case-sensitive, so "start" falls through both branches.
            if (action.Length == 0 || (action.Length > 0 && action[0].Equals("Start")))
            {
                // Other states, such as Running or StopPending, leave the service untouched.
                if (myServiceController.Status == ServiceControllerStatus.Stopped)
                {
                    try
                    {
                        // Start only issues the request and does not wait for the Running state.
                        myServiceController.Start();
                    }
                    catch (Exception e)
                    {
                        System.Windows.Forms.MessageBox.Show("There was a problem starting the Renbelix.Service :" + e.Message, "Renbelix Service Starter", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                    }
                }
            }

            // Only the first argument is checked, and any extra arguments are ignored.
            if (action.Length > 0 && action[0].Equals("Stop"))
            {
                if (myServiceController.Status == ServiceControllerStatus.Running  || myServiceController.Status == ServiceControllerStatus.StartPending)
                {
                    try
                    {
                        myServiceController.Stop();
                    }
                    catch (Exception e)
                    {
                        System.Windows.Forms.MessageBox.Show("There was a problem stopping the Renbelix.Service :" + e.Message, "Renbelix Service Starter", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                    }
                }
            }
        }
    }
}
