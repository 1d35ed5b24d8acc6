namespace AdminConsole.UI
{
    // The on-screen keyboard of the admin console, held by Constants.KeyBoard.
    class keyboard
    {
    }
}
