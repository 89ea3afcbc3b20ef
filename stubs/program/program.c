/*
 * Stand-in for two programs the manager watches, built from this one file under two names:
 * - MobileConnect, the client program the manager serves (Mono names a process after its
 *   executable file, so the file carries exactly that name);
 * - conflictingapp, a program listed as conflicting with the client, to try the manager on.
 * Each runs until it is ended by a signal.
 */
#include <unistd.h>

int main(void)
{
    for (;;)
        pause();
}
