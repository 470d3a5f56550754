/*
 * Stand-in for Windows' user32.dll under Mono: only the two hotkey entry points that HotKeyHelper
 * calls. There is no global hotkey on X11 here, so both report success and register nothing.
 */
int RegisterHotKey(void *hWnd, int id, unsigned int fsModifiers, unsigned int vk)
{
    return 1;
}

int UnregisterHotKey(void *hWnd, int id)
{
    return 1;
}
