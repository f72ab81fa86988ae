/*
 * Platform push helper that supplies a registration ID, a SHA code and a device name, and saves
 * gate items for a widget.
 */
using GateControl.Models;
using System.Collections.Generic;

namespace GateControl.Services
{
    public interface IPushNotificationService
    {
        string GetRegistrationId(); // registration IDs for GCM

        string GetShaCode();

        string GetDeviceName();

        void SaveGcToWidget(List<NewButtonItem> gates);

        void X509Certificate();
    }
}
