/*
 * Defines two icon-bearing device types that return the same icon and text-image resources and
 * differ only in whether correction upload is reported as supported; both empty any connect-type
 * list handed to them.
 */
using System.Collections.Generic;

namespace QUADATIA.CommunicationLibrary
{
    public class QminiM1E : IconHpcType
    {
        /// <summary>
        /// Reports correction upload as supported, unlike Qmini1.
        /// </summary>
        public override bool UploadCorrectionFeature=>true;
        public override void ClearConnectType(List<ConnectType> connectTypes)
        {
            // Empties the caller's list in place, so the caller sees no connect types afterwards.
            connectTypes.Clear();
        }

        public override object GetIcon()
        {
            return Properties.Resources.HPC_Q5;
        }

        public override object GetImageIcon()
        {
            return Properties.Resources.Txt_HPC_Q5;
        }
    }

    public class Qmini1 : IconHpcType
    {
        /// <summary>
        /// Reports correction upload as unsupported.
        /// </summary>
        public override bool UploadCorrectionFeature => false;
        public override void ClearConnectType(List<ConnectType> connectTypes)
        {
            connectTypes.Clear();
        }

        public override object GetIcon()
        {
            return Properties.Resources.HPC_Q5;
        }

        public override object GetImageIcon()
        {
            return Properties.Resources.Txt_HPC_Q5;
        }
    }
}
