/*
 * Adds query helpers to ApplicationState values. Started treats Starting and Started alike,
 * Stopped is its exact negation, and Code and Description return null for a null state instead of
 * throwing.
 */
namespace com.aldalin.brasalordriver.ApplicationCommons.Application.States
{
    public static class ApplicationStateExtensions
    {
        public static bool Started(this ApplicationState source)
        {
            return source == ApplicationState.Starting || source == ApplicationState.Started;
        }
        public static bool ErrorOccured(this ApplicationState source)
        {
            return source == ApplicationState.ErrorOccured;
        }
        public static bool Stopped(this ApplicationState source)
        {
            // Any state other than Starting or Started, ErrorOccured included, counts as stopped.
            return !Started(source);
        }
        public static string Code(this ApplicationState source)
        {
            return source != null ? source.Code : null;
        }
        public static string Description(this ApplicationState source)
        {
            return source != null ? source.Description : null;
        }
    }

}
