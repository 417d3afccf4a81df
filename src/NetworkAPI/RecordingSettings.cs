using System;

namespace NetworkAPI
{
    public partial class Appliance
    {
        public partial class RecordingSettings : IEquatable<RecordingSettings>
        {
            #region Public Methods
            public RecordingSettings()
            {
                Reset();
            }
            #endregion
        }
    }
}
