using Objects.Analyses;

namespace WindowsHistra.WindowAnalyses
{
    public class GridPushModalItem
    {
        /// <summary>
        /// State and Mode read and write this set directly, so it must be assigned before either is
        /// used.
        /// </summary>
        public PushModalSet pushModalSet;
        
        public bool State { get => pushModalSet.State; set => pushModalSet.State = value; }
        /// <summary>
        /// 0 if the mode is an intermediary phase
        /// 1 if the mode is the last for the MODE 1;
        /// 2 if the mode is the last phase for the MODE 2 = antysimmetrical mode if present;
        /// 3 if the mode is the last phase for the MODE 1-2;
        /// </summary>
        public int Mode { get => pushModalSet.Mode; set=> pushModalSet.Mode = value; }


        public string MassDirX {
            get => _massX;
            set { _massX = value; }
        }

        public string MassDirY
        {
            get => _massY;
            set { _massY = value; }
        }

        public string MassDirZ
        {
            get => _massZ;
            set { _massZ = value; }
        }
        /// <summary>
        /// Shown until a mass is assigned. Masses live only in this row, not in pushModalSet.
        /// </summary>
        string _massX = "N.A.";
        string _massY = "N.A.";
        string _massZ = "N.A.";
    }


}
