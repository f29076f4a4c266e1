/// <summary>
/// Kind of dialog to show: OK, OK and Cancel, or progress.
/// </summary>
public enum DIALOG_TYPE
{
    OK,
    OK_CANCEL,
    PROGRESS
}
