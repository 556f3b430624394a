/* Stand-in for Windows' user32 under Mono: ReleaseCapture and SendMessage return without doing
   anything. Dragging the borderless window by its "title bar" is Windows' own work. */
int ReleaseCapture(void) { return 1; }
int SendMessage(void *window, int message, int wParam, int lParam) { return 0; }
