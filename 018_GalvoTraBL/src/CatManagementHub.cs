/*
 * Routes rig-control commands to Hamlib or OmniRig according to the CAT software selected in the
 * user configuration. With any other selection, each method does nothing.
 */
using GalvoTra.BE;
using GalvoTra.Storage;

namespace GalvoTra.BL
{
    public static class CatManagementHub
    {
        /// <summary>
        /// Read from the profile on each call, so a change of Rig > Interface takes effect at once.
        /// </summary>
        private static CatSoftwareEnum selectedCat
        {
            get { return Storage.Storage.TheUserConfiguration.SelectedCat; }
        }

        public static void SetPTT(bool on)
        {
            switch (selectedCat)
            {
                case CatSoftwareEnum.Hamlib:
                    HamlibManagement.SetPTT(on);
                    break;

                // With OmniRig, the PTT state is passed on to UpdateSatelliteUp.
                case CatSoftwareEnum.OmniRig:
                    OmniRigManagement.UpdateSatelliteUp(on);
                    break;
            }
        }

        public static void SetFrequency(decimal frequency)
        {
            switch (selectedCat)
            {
                case CatSoftwareEnum.Hamlib:
                    HamlibManagement.SetFrequency(frequency);
                    break;

                case CatSoftwareEnum.OmniRig:
                    OmniRigManagement.UpdateFrequency(frequency);
                    break;
            }
        }

        public static void SetMode(BandPlanModulationTypeEnum modulationType, BandPlanEmissionTypeEnum emissionType)
        {
            switch (selectedCat)
            {
                case CatSoftwareEnum.Hamlib:
                    string setMode;
                    // Hamlib receives the mode as text. A CW emission always becomes "cw",
                    // whatever the modulation; otherwise the name of the modulation enum value is
                    // sent as ToString returns it.
                    if (emissionType == BandPlanEmissionTypeEnum.CW)
                    {
                        setMode = "cw";
                    }
                    else
                    {
                        setMode = modulationType.ToString();
                    }
                    HamlibManagement.SetMode(setMode);
                    break;

                case CatSoftwareEnum.OmniRig:
                    // OmniRig receives both enums unchanged.
                    OmniRigManagement.UpdateRigMode(modulationType, emissionType);
                    break;
            }
        }
    }
}
