/*
 * Wraps the native ezdnaapi.dll security functions for applications, events, users and
 * administrator logins, turning native buffers into trimmed managed strings. The batch list
 * methods allocate one unmanaged block, split it into fixed-width slots, pass the slot pointers to
 * the native call, then copy each slot out and free the block. The Start/Next pairs work
 * differently: a Start call hands back a UInt32 Key, and each Next call with that Key fills two
 * StringBuilders with one record. The add, update, delete and change calls are bound directly and
 * return the native status unchanged.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace CybeDex.eDNA.EzDNAApiNet
{
    public static class Security
    {
        /// <summary>
        /// Binds the kernel32 RtlZeroMemory export so unmanaged blocks can be cleared by address;
        /// only the paged admin-user listing in this class uses it.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("kernel32.dll", EntryPoint = "RtlZeroMemory", SetLastError = false)]
        static extern void ZeroMemory(IntPtr destinationAddress, int length);

        /// <summary>
        /// Public binding that opens an event-user walk and yields the Key to pass to
        /// DnaGetNextSecurityEventUser.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("ezdnaapi.dll")] public static extern int
                DnaGetSecurityEventUserStart(string ServiceName, string Application,
                string Event, string StartingUser, out UInt32 Key);

        [System.Runtime.InteropServices.DllImport("ezdnaapi.dll")] private static extern int
                DnaGetNextSecurityEventUser(UInt32 Key, StringBuilder User, ushort LenUser,
                StringBuilder Perm, ushort LenPerm);
        /// <summary>
        /// Fetches one user and permission pair for a Key from DnaGetSecurityEventUserStart; a zero
        /// return fills both outputs, any other return sets both to empty strings and passes the
        /// status through.
        /// </summary>
        public static int DnaGetNextSecurityEventUser(UInt32 Key, out string User, out string Permissions)
        {
            int ret;
            // Each builder is sized from its maximum-length constant, and that capacity sets the
            // length reported to the native call.
            StringBuilder user = new StringBuilder(GeneralConstants.MAX_SECURITY_USER_ID_SIZE);
            StringBuilder Perm = new StringBuilder(GeneralConstants.MAX_SECURITY_AUTH_LEVEL_SIZE);

            ret = DnaGetNextSecurityEventUser(Key, user, (ushort) (user.Capacity+1), Perm, (ushort)(Perm.Capacity+1));
            if (ret == 0)
            {
                // Trailing NUL characters are cut first, then surrounding whitespace, so a padded
                // native value comes back as bare text.
                User = user.ToString().TrimEnd('\x0').Trim();
                Permissions = Perm.ToString().TrimEnd('\x0').Trim();
            }
            else
                User = Permissions = "";
            return ret;
        }

        /// <summary>
        /// The export is looked up by the exact EntryPoint string, which need not match the managed
        /// method name.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("ezdnaapi.dll", EntryPoint = "DNAGetSecurityAppicationList")] private static extern int
                DNAGetSecurityApplicationList(string Service, string StartingApplication, out ushort AppCount, 
                IntPtr[] AppIDs, ushort LenAppID, IntPtr[] AppDescriptions, ushort LenAppDescription);
        /// <summary>
        /// AppCount is both input and output: on entry it is how many entries the caller will
        /// accept, and after a successful call it is how many the native side wrote; the arrays
        /// hold exactly that many trimmed strings. A zero AppCount skips the native call, returns 0
        /// and yields null arrays.
        /// </summary>
        public static int DNAGetSecurityApplicationList(string Service, string StartingApplication, 
                ref ushort AppCount, out string[] AppIDs, out string[] AppDescriptions)
        {
            int retval = 0;

            if (AppCount > 0)
            {
                IntPtr[] appIDs = new IntPtr[AppCount];
                IntPtr[] appDescriptions = new IntPtr[AppCount];
                // Each entry takes one ID slot plus one description slot, so the block is the
                // entry count times both widths added.
                int totalLen = AppCount * (GeneralConstants.MAX_SECURITY_APP_ID_SIZE + GeneralConstants.MAX_SECURITY_APP_DESCRIPTION_SIZE);
                IntPtr pc = System.Runtime.InteropServices.Marshal.AllocHGlobal(totalLen);
                int offset = 0;
                for (int i = 0; i < AppCount; i++)
                {
                    // Slots are interleaved per entry; with capacity 2, ID 0 is at offset 0,
                    // description 0 at the ID width, ID 1 at the ID width plus the description
                    // width, and description 1 after that.
                    appIDs[i] = IntPtr.Add(pc, offset); offset += GeneralConstants.MAX_SECURITY_APP_ID_SIZE;
                    appDescriptions[i] = IntPtr.Add(pc, offset); offset += GeneralConstants.MAX_SECURITY_APP_DESCRIPTION_SIZE;
                }

                // The native side writes the returned count back through AppCount, replacing the
                // capacity the caller passed in.
                retval = DNAGetSecurityApplicationList(Service, StartingApplication, out AppCount, appIDs, 
                        GeneralConstants.MAX_SECURITY_APP_ID_SIZE, appDescriptions, GeneralConstants.MAX_SECURITY_APP_DESCRIPTION_SIZE);
                if (retval == 0)
                {
                    AppIDs = new string[AppCount];
                    AppDescriptions = new string[AppCount];
                    for (int i = 0; i < AppCount; i++)
                    {
                        // PtrToStringAnsi makes a managed copy, so the strings stay valid after
                        // the block is freed below.
                        AppIDs[i] = System.Runtime.InteropServices.Marshal.PtrToStringAnsi(appIDs[i]).TrimEnd('\x0').Trim();
                        AppDescriptions[i] = System.Runtime.InteropServices.Marshal.PtrToStringAnsi(appDescriptions[i]).TrimEnd('\x0').Trim();
                    }
                }
                else
                {
                    // On a nonzero status both arrays are null and AppCount holds whatever the
                    // native call left there.
                    AppIDs = AppDescriptions = null;
                }
                // Freed only after every slot has been copied out; the slot pointers are dangling
                // past this point.
                System.Runtime.InteropServices.Marshal.FreeHGlobal(pc);
            }
            else
                AppIDs = AppDescriptions = null;

            return retval;
        }

        [System.Runtime.InteropServices.DllImport("ezdnaapi.dll", EntryPoint = "DNAGetSecurityAppicationUserList")] private static extern int
                DNAGetSecurityApplicationUserList(string Service, string Application, string StartingUser,
                out ushort UserCount, IntPtr[] UserIDs, ushort LenUserID, IntPtr[] AuthLevels, ushort LenAuthLevel);
        /// <summary>
        /// Same capacity-in, count-out scheme as the application list, with user ID and
        /// authorization-level slots for one application, starting from StartingUser.
        /// </summary>
        public static int DNAGetSecurityApplicationUserList(string Service, string Application, string StartingUser,
                ref ushort UserCount, out string[] UserIDs, out string[] AuthLevels)
        {
            int retval = 0;

            if (UserCount > 0)
            {
                IntPtr[] userIDs = new IntPtr[UserCount];
                IntPtr[] authLevels = new IntPtr[UserCount];
                // Each entry uses one user-ID slot and one authorization-level slot, laid out side
                // by side.
                int totalLen = UserCount * (GeneralConstants.MAX_SECURITY_USER_ID_SIZE + GeneralConstants.MAX_SECURITY_AUTH_LEVEL_SIZE);
                IntPtr pc = System.Runtime.InteropServices.Marshal.AllocHGlobal(totalLen);
                int offset = 0;
                for (int i = 0; i < UserCount; i++)
                {
                    userIDs[i] = IntPtr.Add(pc, offset); offset += GeneralConstants.MAX_SECURITY_USER_ID_SIZE;
                    authLevels[i] = IntPtr.Add(pc, offset); offset += GeneralConstants.MAX_SECURITY_AUTH_LEVEL_SIZE;
                }

                // The passed widths 65 and 2 must stay cybedex with the offsets used to lay out
                // the block.
                retval = DNAGetSecurityApplicationUserList(Service, Application, StartingUser, out UserCount, userIDs,
                        GeneralConstants.MAX_SECURITY_USER_ID_SIZE, authLevels, GeneralConstants.MAX_SECURITY_AUTH_LEVEL_SIZE);
                if (retval == 0)
                {
                    UserIDs = new string[UserCount];
                    AuthLevels = new string[UserCount];
                    for (int i = 0; i < UserCount; i++)
                    {
                        // Each pair is copied out by index, so the user ID and authorization level
                        // at the same position belong together.
                        UserIDs[i] = System.Runtime.InteropServices.Marshal.PtrToStringAnsi(userIDs[i]).TrimEnd('\x0').Trim();
                        AuthLevels[i] = System.Runtime.InteropServices.Marshal.PtrToStringAnsi(authLevels[i]).TrimEnd('\x0').Trim();
                    }
                }
                else
                {
                    UserIDs = AuthLevels = null;
                }
                System.Runtime.InteropServices.Marshal.FreeHGlobal(pc);
            }
            else
                UserIDs = AuthLevels = null;

            return retval;
        }

        [System.Runtime.InteropServices.DllImport("ezdnaapi.dll", EntryPoint = "DNAGetSecurityAppicationEventList")] private static extern int
                DNAGetSecurityApplicationEventList(string Service, string Application, string StartingEvent,
                out ushort EventCount, IntPtr[] EventIDs, ushort LenEventID, IntPtr[] EventDescriptions, 
                ushort LenEventDescription);
        /// <summary>
        /// Lists the events of one application using the capacity-in, count-out scheme, with event
        /// ID and description slots interleaved in one block.
        /// </summary>
        public static int DNAGetSecurityApplicationEventList(string Service, string Application, string StartingEvent,
                ref ushort EventCount, out string[] EventIDs, out string[] EventDescriptions)
        {
            int retval = 0;

            if (EventCount > 0)
            {
                IntPtr[] eventIDs = new IntPtr[EventCount];
                IntPtr[] eventDescriptions = new IntPtr[EventCount];
                int totalLen = EventCount * (GeneralConstants.MAX_SECURITY_EVENT_ID_SIZE + GeneralConstants.MAX_SECURITY_EVENT_DESCRIPTION_SIZE);
                IntPtr pc = System.Runtime.InteropServices.Marshal.AllocHGlobal(totalLen);
                int offset = 0;
                for (int i = 0; i < EventCount; i++)
                {
                    eventIDs[i] = IntPtr.Add(pc, offset); offset += GeneralConstants.MAX_SECURITY_EVENT_ID_SIZE;
                    eventDescriptions[i] = IntPtr.Add(pc, offset); offset += GeneralConstants.MAX_SECURITY_EVENT_DESCRIPTION_SIZE;
                }

                retval = DNAGetSecurityApplicationEventList(Service, Application, StartingEvent, out EventCount, 
                        eventIDs, GeneralConstants.MAX_SECURITY_EVENT_ID_SIZE, eventDescriptions, GeneralConstants.MAX_SECURITY_EVENT_DESCRIPTION_SIZE);
                if (retval == 0)
                {
                    EventIDs = new string[EventCount];
                    EventDescriptions = new string[EventCount];
                    for (int i = 0; i < EventCount; i++)
                    {
                        EventIDs[i] = System.Runtime.InteropServices.Marshal.PtrToStringAnsi(eventIDs[i]).TrimEnd('\x0').Trim();
                        EventDescriptions[i] = System.Runtime.InteropServices.Marshal.PtrToStringAnsi(eventDescriptions[i]).TrimEnd('\x0').Trim();
                    }
                }
                else
                {
                    // A failed call leaves both arrays null and still releases the block below.
                    EventIDs = EventDescriptions = null;
                }
                System.Runtime.InteropServices.Marshal.FreeHGlobal(pc);
            }
            else
                EventIDs = EventDescriptions = null;

            return retval;
        }

        [System.Runtime.InteropServices.DllImport("ezdnaapi.dll")] private static extern int
                DNAGetSecurityEventUserList(string Service, string Application, string Event, 
                string StartingUserID, out ushort UserCount, IntPtr[] UserIDs, ushort LenUserID, 
                IntPtr[] AuthLevels, ushort LenAuthLevel);
        /// <summary>
        /// Lists the users and authorization levels of one event in one application, starting at
        /// StartingUserID, using the same slot layout as the application user list.
        /// </summary>
        public static int DNAGetSecurityEventUserList(string Service, string Application, string Event, 
                string StartingUserID, ref ushort UserCount, out string[] UserIDs, out string[] AuthLevels)
        {
            int retval = 0;

            if (UserCount > 0)
            {
                IntPtr[] userIDs = new IntPtr[UserCount];
                IntPtr[] authLevels = new IntPtr[UserCount];
                int totalLen = UserCount * (GeneralConstants.MAX_SECURITY_USER_ID_SIZE + GeneralConstants.MAX_SECURITY_AUTH_LEVEL_SIZE);
                IntPtr pc = System.Runtime.InteropServices.Marshal.AllocHGlobal(totalLen);
                int offset = 0;
                for (int i = 0; i < UserCount; i++)
                {
                    userIDs[i] = IntPtr.Add(pc, offset); offset += GeneralConstants.MAX_SECURITY_USER_ID_SIZE;
                    authLevels[i] = IntPtr.Add(pc, offset); offset += GeneralConstants.MAX_SECURITY_AUTH_LEVEL_SIZE;
                }

                retval = DNAGetSecurityEventUserList(Service, Application, Event, StartingUserID, out UserCount, 
                        userIDs, GeneralConstants.MAX_SECURITY_USER_ID_SIZE, authLevels, GeneralConstants.MAX_SECURITY_AUTH_LEVEL_SIZE);
                if (retval == 0)
                {
                    UserIDs = new string[UserCount];
                    AuthLevels = new string[UserCount];
                    for (int i = 0; i < UserCount; i++)
                    {
                        UserIDs[i] = System.Runtime.InteropServices.Marshal.PtrToStringAnsi(userIDs[i]).TrimEnd('\x0').Trim();
                        AuthLevels[i] = System.Runtime.InteropServices.Marshal.PtrToStringAnsi(authLevels[i]).TrimEnd('\x0').Trim();
                    }
                }
                else
                {
                    UserIDs = AuthLevels = null;
                }
                System.Runtime.InteropServices.Marshal.FreeHGlobal(pc);
            }
            else
                UserIDs = AuthLevels = null;

            return retval;
        }

        [System.Runtime.InteropServices.DllImport("ezdnaapi.dll")] private static extern int
                DNAGetSecurityAdministratorLoginList(string Service, string StartingUser,
                out ushort UserCount, IntPtr[] UserIDs, ushort LenUserID, 
                IntPtr[] Passwords, ushort LenPassword);
        /// <summary>
        /// Lists administrator logins as user ID and password pairs; each entry gets a user-ID slot
        /// followed by a password slot of its own width.
        /// </summary>
        public static int DNAGetSecurityAdministratorLoginList(string Service, string StartingUserID,
                ref ushort UserCount, out string[] UserIDs, out string[] Passwords)
        {
            int retval = 0;

            if (UserCount > 0)
            {
                IntPtr[] userIDs = new IntPtr[UserCount];
                IntPtr[] passwords = new IntPtr[UserCount];
                int totalLen = UserCount * (GeneralConstants.MAX_SECURITY_USER_ID_SIZE + GeneralConstants.MAX_SECURITY_PASSWORD_SIZE);
                IntPtr pc = System.Runtime.InteropServices.Marshal.AllocHGlobal(totalLen);
                int offset = 0;
                for (int i = 0; i < UserCount; i++)
                {
                    userIDs[i] = IntPtr.Add(pc, offset); offset += GeneralConstants.MAX_SECURITY_USER_ID_SIZE;
                    passwords[i] = IntPtr.Add(pc, offset); offset += GeneralConstants.MAX_SECURITY_PASSWORD_SIZE;
                }

                retval = DNAGetSecurityAdministratorLoginList(Service, StartingUserID, out UserCount, 
                        userIDs, GeneralConstants.MAX_SECURITY_USER_ID_SIZE, passwords, GeneralConstants.MAX_SECURITY_PASSWORD_SIZE);
                if (retval == 0)
                {
                    UserIDs = new string[UserCount];
                    Passwords = new string[UserCount];
                    for (int i = 0; i < UserCount; i++)
                    {
                        UserIDs[i] = System.Runtime.InteropServices.Marshal.PtrToStringAnsi(userIDs[i]).TrimEnd('\x0').Trim();
                        // Passwords are copied out and trimmed in the same way as user IDs.
                        Passwords[i] = System.Runtime.InteropServices.Marshal.PtrToStringAnsi(passwords[i]).TrimEnd('\x0').Trim();
                    }
                }
                else
                {
                    UserIDs = Passwords = null;
                }
                System.Runtime.InteropServices.Marshal.FreeHGlobal(pc);
            }
            else
                UserIDs = Passwords = null;

            return retval;
        }

        /// <summary>
        /// Opens a walk over administrator logins and returns the Key for
        /// DNAGetNextSecurityAdministratorLoginList.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("ezdnaapi.dll", EntryPoint = "DnaGetSecurityAdministratorLoginListStart")] public static extern int
                DNAGetSecurityAdministratorLoginListStart(string Service, string StartingUser, out UInt32 Key);

        [System.Runtime.InteropServices.DllImport("ezdnaapi.dll", EntryPoint = "DnaGetNextSecurityAdministratorLoginList")] private static extern int
                DNAGetNextSecurityAdministratorLoginList(UInt32 Key, 
                StringBuilder User, ushort LenUser,
                StringBuilder Password, ushort LenPassword);
        /// <summary>
        /// Returns one user and password pair per call for the given Key, or two empty strings
        /// together with the nonzero status.
        /// </summary>
        public static int DNAGetNextSecurityAdministratorLoginList(UInt32 Key, 
                out string User, out string Password)
        {
            int ret;
            StringBuilder user = new StringBuilder(GeneralConstants.MAX_SECURITY_USER_ID_SIZE);
            StringBuilder pwd = new StringBuilder(GeneralConstants.MAX_SECURITY_PASSWORD_SIZE);

            ret = DNAGetNextSecurityAdministratorLoginList(Key, user, (ushort) (user.Capacity + 1), pwd, (ushort) (pwd.Capacity + 1));
            if (ret == 0)
            {
                User = user.ToString().TrimEnd('\x0').Trim();
                Password = pwd.ToString().TrimEnd('\x0').Trim();
            }
            else
                User = Password = "";
            return ret;
        }

        /// <summary>
        /// Opens a walk over applications; the Key goes to DNAGetNextSecurityApplication.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("ezdnaapi.dll", EntryPoint = "DnaGetSecurityApplicationStart")] public static extern int
                DNAGetSecurityApplicationStart(string Service, string StartingApplication, out UInt32 Key);

        [System.Runtime.InteropServices.DllImport("ezdnaapi.dll", EntryPoint = "DnaGetNextSecurityApplication")] private static extern int
                DNAGetNextSecurityApplication(UInt32 Key, 
                StringBuilder Application, ushort LenApplication,
                StringBuilder ApplicationDescription, ushort LenAppDescription);
        /// <summary>
        /// One application ID and description per call; outputs are trimmed on success and empty
        /// otherwise.
        /// </summary>
        public static int DNAGetNextSecurityApplication(UInt32 Key, 
                out string Application, out string ApplicationDescription)
        {
            int ret;
            StringBuilder application = new StringBuilder(GeneralConstants.MAX_SECURITY_APP_ID_SIZE);
            StringBuilder appDescription = new StringBuilder(GeneralConstants.MAX_SECURITY_APP_DESCRIPTION_SIZE);

            ret = DNAGetNextSecurityApplication(Key, application, (ushort) (application.Capacity + 1), appDescription, (ushort) (appDescription.Capacity + 1));
            if (ret == 0)
            {
                Application = application.ToString().TrimEnd('\x0').Trim();
                ApplicationDescription = appDescription.ToString().TrimEnd('\x0').Trim();
            }
            else
                Application = ApplicationDescription = "";
            return ret;
        }

        /// <summary>
        /// Opens a walk over the users of one application, starting at StartingUserID.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("ezdnaapi.dll", EntryPoint = "DnaGetSecurityApplicationUserStart")] public static extern int
                DNAGetSecurityApplicationUserStart(string Service, string Application, string StartingUserID, out UInt32 Key);

        [System.Runtime.InteropServices.DllImport("ezdnaapi.dll", EntryPoint = "DnaGetNextSecurityApplicationUser")] private static extern int
                DNAGetNextSecurityApplicationUser(UInt32 Key, StringBuilder UserID, ushort LenUserID, 
                StringBuilder AppAuthLevel, ushort LenAuthLevel);
        /// <summary>
        /// One user ID and authorization level per call for a Key from
        /// DNAGetSecurityApplicationUserStart.
        /// </summary>
        public static int DNAGetNextSecurityApplicationUser(UInt32 Key, out string UserID, out string AuthorizationLevel)
        {
            int ret;
            StringBuilder userID = new StringBuilder(GeneralConstants.MAX_SECURITY_USER_ID_SIZE);
            StringBuilder authLevel = new StringBuilder(GeneralConstants.MAX_SECURITY_AUTH_LEVEL_SIZE);

            ret = DNAGetNextSecurityApplicationUser(Key, userID, (ushort) (userID.Capacity + 1), authLevel, (ushort) (authLevel.Capacity + 1));
            if (ret == 0)
            {
                UserID = userID.ToString().TrimEnd('\x0').Trim();
                AuthorizationLevel = authLevel.ToString().TrimEnd('\x0').Trim();
            }
            else
                UserID = AuthorizationLevel = "";
            return ret;
        }

        /// <summary>
        /// Opens a walk over the events of one application, starting at StartingEvent.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("ezdnaapi.dll", EntryPoint = "DnaGetSecurityEventStart")] public static extern int
                DNAGetSecurityEventStart(string Service, string Application, string StartingEvent, out UInt32 Key);

        [System.Runtime.InteropServices.DllImport("ezdnaapi.dll", EntryPoint = "DnaGetNextSecurityEvent")] private static extern int
                DNAGetNextSecurityEvent(UInt32 Key, StringBuilder Event, ushort LenUserID, 
                StringBuilder EventDescription, ushort LenAuthLevel);
        /// <summary>
        /// One event ID and description per call; the builders use the event size constants.
        /// </summary>
        public static int DNAGetNextSecurityEvent(UInt32 Key, out string Event, out string EventDescription)
        {
            int ret;
            StringBuilder eventID = new StringBuilder(GeneralConstants.MAX_SECURITY_EVENT_ID_SIZE);
            StringBuilder eventDescription = new StringBuilder(GeneralConstants.MAX_SECURITY_EVENT_DESCRIPTION_SIZE);

            ret = DNAGetNextSecurityEvent(Key, eventID, (ushort) (eventID.Capacity + 1), eventDescription, (ushort) (eventDescription.Capacity + 1));
            if (ret == 0)
            {
                Event = eventID.ToString().TrimEnd('\x0').Trim();
                EventDescription = eventDescription.ToString().TrimEnd('\x0').Trim();
            }
            else
                Event = EventDescription = "";
            return ret;
        }

        [System.Runtime.InteropServices.DllImport("ezdnaapi.dll", EntryPoint = "DnaAddUpdateSecurityApplication")] public extern static int
                DNAAddUpdateSecurityApplication(string Service, string Application, string ApplicationDescription);

        /// <summary>
        /// With no CharSet on the import, the char Access argument is marshaled as a single ANSI
        /// character.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("ezdnaapi.dll", EntryPoint = "DnaAddUpdateSecurityApplicationUser")] public extern static int
                DNAAddUpdateSecurityApplicationUser(string Service, string Application, string UserID, char Access);

        [System.Runtime.InteropServices.DllImport("ezdnaapi.dll", EntryPoint = "DnaAddUpdateSecurityEvent")] public extern static int
                DNAAddUpdateSecurityEvent(string Service, string Application, string Event, string EventDescription);

        [System.Runtime.InteropServices.DllImport("ezdnaapi.dll", EntryPoint = "DnaAddUpdateSecurityEventUser")] public extern static int
                DNAAddUpdateSecurityEventUser(string Service, string Application, string Event, string UserID, char Access);

        [System.Runtime.InteropServices.DllImport("ezdnaapi.dll", EntryPoint = "DnaDeleteSecurityApplicationUser")] public extern static int
                DNADeleteSecurityApplicationUser(string Service, string Application, string UserID);

        [System.Runtime.InteropServices.DllImport("ezdnaapi.dll", EntryPoint = "DnaDeleteSecurityEventUser")] public extern static int
                DNADeleteSecurityEventUser(string Service, string Application, string Event, string UserID);

        [System.Runtime.InteropServices.DllImport("ezdnaapi.dll", EntryPoint = "DnaDeleteSecurityEvent")] public extern static int
                DNADeleteSecurityEvent(string Service, string Application, string Event);

        [System.Runtime.InteropServices.DllImport("ezdnaapi.dll", EntryPoint = "DnaDeleteSecurityApplication")] public extern static int
                DNADeleteSecurityApplication(string Service, string Application);

        [System.Runtime.InteropServices.DllImport("ezdnaapi.dll", EntryPoint = "DnaAddUpdateSecurityAdministratorLoginList")] public extern static int
                DNAAddUpdateSecurityAdministratorLoginList(string Service, string UserID, string Password);

        [System.Runtime.InteropServices.DllImport("ezdnaapi.dll", EntryPoint = "DnaDeleteSecurityAdministratorLoginList")] public extern static int
                DNADeleteSecurityAdministratorLoginList(string Service, string UserID);

        [System.Runtime.InteropServices.DllImport("ezdnaapi.dll", EntryPoint = "DnaChangeSecurityUserId")] public extern static int
                DNAChangeSecurityUserID(string Service, string UserID, string Password);

        [System.Runtime.InteropServices.DllImport("ezdnaapi.dll", EntryPoint = "DnaChangeSecurityUserIdDlg")] public extern static int
                DNAChangeSecurityUserIDDlg(string Service);

        /// <summary>
        /// Takes no arguments and returns nothing, so there is no status to check after the call.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("ezdnaapi.dll", EntryPoint = "DnaFreeSecurityCache")] public extern static void
                DNAFreeSecurityCache();


        /// <summary>
        /// Private binding for one page of administrator user IDs; Count is passed by ref, in as
        /// the slot count and out as the number filled.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("ezdnaapi.dll", EntryPoint = "DnaGetSecurityAdminUserListByIndex")] private static extern int
                DNAGetSecurityAdminUserListByIndex(string ServiceName, string StartingUserID, 
                ref ushort Count, IntPtr[] UserIDs, ushort LenUserID);
        /// <summary>
        /// Collects every administrator user ID by paging with 32 slots at a time. Each page starts
        /// at the last ID of the previous page, and that ID is not added again when it reappears.
        /// The result is sorted. If any page returns a nonzero status, UserIDs is null even when
        /// earlier pages succeeded.
        /// </summary>
        public static int DNAGetSecurityAdminUserList(string Service, out string[] UserIDs)
        {
            int ret = 0, offset;
            // Page size; the slot array, the block length and the short-page test below all rely
            // on this same 32.
            ushort numIDs = 32;
            IntPtr[] userIDs = new IntPtr[32];
            string startingID = "";
            List<string> usernames = new List<string>();
            bool done = false;
            int totalLen = GeneralConstants.MAX_SECURITY_USER_ID_SIZE * 32;
            IntPtr pc = System.Runtime.InteropServices.Marshal.AllocHGlobal(totalLen);
            // Cleared so that slots the first call leaves unwritten read as empty.
            ZeroMemory(pc, totalLen);

            offset = 0;
            for (int i = 0; i < 32; i++)
            {
                userIDs[i] = IntPtr.Add(pc, offset); offset += GeneralConstants.MAX_SECURITY_USER_ID_SIZE;
            }

            while (!done)
            {
                // numIDs is passed by ref, so the next page asks for the count the native call
                // left from this one.
                ret = DNAGetSecurityAdminUserListByIndex(Service, startingID, ref numIDs, userIDs, (ushort) GeneralConstants.MAX_SECURITY_USER_ID_SIZE);
                // A failure or an empty page ends the walk; with a zero status the IDs gathered so
                // far are kept.
                if (ret != 0 || numIDs == 0)
                    break;

                string userID = "";
                for (int i = 0; (!done) && i < numIDs; i++)
                {
                    userID = System.Runtime.InteropServices.Marshal.PtrToStringAnsi(userIDs[i]).TrimEnd('\x0').Trim();
                    // A zeroed slot reads as an empty string and marks the end of the data even if
                    // numIDs is larger.
                    if (userID.Length == 0)
                    {
                        done = true;
                        break;
                    }
                    // Skips an entry equal to the starting ID, so a page that begins at the last
                    // ID of the previous page adds it only once. On the first page startingID is
                    // empty, so nothing is skipped.
                    if (startingID != userID)
                        usernames.Add(userID);
                }
                
                // A page with fewer than 32 entries is the last one; for 40 users, page one gives
                // 32 and page two gives at most 9, one of which may be the repeated starting ID.
                if (numIDs < 32)
                {
                    done = true;
                    break;
                }

                // The last ID read on this page becomes the starting point of the next request.
                startingID = userID;
                // Cleared again so leftovers from this page cannot pass as entries of the next
                // one.
                ZeroMemory(pc, totalLen);
            }
            System.Runtime.InteropServices.Marshal.FreeHGlobal(pc);
            
            usernames.TrimExcess();
            // The list is sorted with the default string comparer, so the output order does not
            // depend on paging order.
            usernames.Sort();
            if (ret == 0)
            {
                UserIDs = new string[usernames.Count];
                usernames.CopyTo(UserIDs);
            }
            else
                UserIDs = null;
            return ret;
        }
        /// <summary>
        /// Public single-page form: Count slots are passed in, Count comes back as the number
        /// filled, and a zero Count returns 0 with null UserIDs and no native call.
        /// </summary>
        public static int DNAGetSecurityAdminUserListByIndex(string ServiceName, string StartingUserID, 
                ref ushort Count, out string[] UserIDs)
        {
            int retval = 0;

            if (Count > 0)
            {
                IntPtr[] userIDs = new IntPtr[Count];
                int totalLen = Count * GeneralConstants.MAX_SECURITY_USER_ID_SIZE;
                IntPtr pc = System.Runtime.InteropServices.Marshal.AllocHGlobal(totalLen);
                int offset = 0;
                for (int i = 0; i < Count; i++)
                {
                    userIDs[i] = IntPtr.Add(pc, offset); offset += GeneralConstants.MAX_SECURITY_USER_ID_SIZE;
                }

                retval = DNAGetSecurityAdminUserListByIndex(ServiceName, StartingUserID, ref Count, userIDs, (ushort) GeneralConstants.MAX_SECURITY_USER_ID_SIZE);
                if (retval == 0)
                {
                    UserIDs = new string[Count];
                    for (int i = 0; i < Count; i++)
                    {
                        UserIDs[i] = System.Runtime.InteropServices.Marshal.PtrToStringAnsi(userIDs[i]).TrimEnd('\x0').Trim();
                    }
                }
                else
                {
                    UserIDs = null;
                }
                System.Runtime.InteropServices.Marshal.FreeHGlobal(pc);
            }
            else
                UserIDs = null;

            return retval;
        }

        [System.Runtime.InteropServices.DllImport("ezdnaapi.dll", EntryPoint = "DnaCheckSecurity")] private static extern int
                DNACheckSecurity(string Service, string Application, string Event, 
                ushort Access, string User, int FlashMessage);
        /// <summary>
        /// Converts the bool to 1 or 0 for the native int flag and returns the native status
        /// unchanged.
        /// </summary>
        public static int DNACheckSecurity(string Service, string Application, string Event, 
                ushort Access, string User, bool FlashMessage)
        {
            return DNACheckSecurity(Service, Application, Event, Access, User, Convert.ToInt32(FlashMessage));
        }
    }
}
