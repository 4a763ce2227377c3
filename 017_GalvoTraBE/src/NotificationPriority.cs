/*
 * Five priority levels from -2 to 2, with Normal at zero as the default.
 */
namespace GalvoTra.BE
{

    public enum NotificationPriority { VeryLow = -2, Moderate = -1, Normal = 0, High = 1, Emergency = 2 }
}
