/* Stand-in for Windows' user32.dll, which Linux lacks: only MessageBox, which the game calls
 * through [DllImport("user32.dll", CharSet = CharSet.Auto)]. .NET loads it from the program's
 * folder as user32.dll.so and passes the strings as UTF-8. It writes the caption and the text to
 * standard error and answers 1 (IDOK), as if the user had pressed OK. */
#include <stdio.h>

unsigned int MessageBox(void *hWnd, const char *text, const char *caption, unsigned int type)
{
    (void)hWnd;
    (void)type;
    fprintf(stderr, "%s\n%s\n", caption ? caption : "", text ? text : "");
    fflush(stderr);
    return 1;
}
