/* Stand-in for user32.dll's keybd_event, which the typed text box (006) calls off Windows CE to
   turn the Up and Down arrows into Shift+Tab and Tab. The keyboard is a device here: the
   keystroke is taken and not injected, so the focus stays where it is. */
void keybd_event(unsigned char key, unsigned char scan, unsigned int flags, int extraInfo)
{
}
