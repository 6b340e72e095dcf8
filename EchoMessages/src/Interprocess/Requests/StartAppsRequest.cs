/*
 * Each constructor sets All and AppIDList together. With no arguments, All is true and the list is
 * empty. Passing a list sets All false and keeps that list as passed, even if it is empty or null.
 */
using System.Collections.Generic;

namespace Echo.Messages.Interprocess.Requests
{
    public class StartAppsRequest
    {

        public bool All;
        public List<string> AppIDList;

        public StartAppsRequest()
        {
            All = true;
            AppIDList = new List<string>();
        }

        public StartAppsRequest(List<string> appIDList)
        {
            All = false;
            AppIDList = appIDList;
        }

    }
}
