/*
 * Plain serializable record of update and startup settings, with no behaviour of its own.
 */
using System;

namespace ArmyProject {
    [Serializable]
    class SaveUpdateOptions {
        
        public bool _AutoUpdate;
        public string _UpdateTime;
        public bool _SilentMode;
        public bool _InfoPopup;
        public bool _AutoLaunch;
    }
}
