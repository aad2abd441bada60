/*
 * Lists four numbering styles with implicit values, Daily as 0 through Manual as 3.
 */
namespace BusinessLogic.Models {

    public enum NumberingStyle {
        Daily,
        Monthly,
        Continuous,
        Manual
    }
}
