/*
 * Turns command-line tokens into a table that maps each switch name to an ArrayList of its values.
 * Each token is split and sorted into one of three kinds: a bare value, a switch alone, or a
 * switch with an inline value. Bare values collect under the pending switch until the next switch
 * arrives.
 */
using System;
using System.Collections;
using System.Text.RegularExpressions;

namespace torneTec.MSIBootstrapper.InstallationSetInstanceCreator
{
    public class CmdArgParser
    {
        /// <summary>
        /// Keys are switch names without their prefix. A switch given with no value maps to an
        /// empty list, not to null.
        /// </summary>
        Hashtable m_parameters;
        public Hashtable Parameters
        {
            get { return m_parameters; }
        }

        public CmdArgParser(string[] Args)
        {
            m_parameters = new Hashtable();
            // The split is limited to three pieces, so "-instset:C:\dir" gives "", "instset",
            // "C:\dir", and any later colons stay inside the value.
            Regex splitter = new Regex(@"^-|^/|=|:",
                RegexOptions.IgnoreCase | RegexOptions.Compiled);

            // Strips one optional quote from each end, so "'abc'" becomes abc.
            Regex remover = new Regex(@"^['""]?(.*?)['""]?$",
                RegexOptions.IgnoreCase | RegexOptions.Compiled);

            string current = null;
            string[] split;
            ArrayList list = new ArrayList();

            foreach (string token in Args)
            {
                split = splitter.Split(token, 3);

                switch (split.Length)
                {
                    // A bare value that arrives while no switch is pending is dropped.
                    case 1:
                        if (current != null)
                        {
                            split[0] = remover.Replace(split[0], "$1");
                            list.Add(split[0]);
                        }
                        break;
                    case 2:
                        // Stores the pending switch before the next one starts. If that name is
                        // already stored, the earlier entry is kept.
                        if (current != null && !m_parameters.ContainsKey(current))
                        {
                            m_parameters.Add(current, list);
                            list = new ArrayList();
                        }
                        current = split[1];
                        break;
                    // The inline form, such as "-file:out.xml", completes its switch at once.
                    // Current is then cleared, so any bare values that follow are dropped.
                    case 3:
                        if (current != null && !m_parameters.ContainsKey(current))
                        {
                            m_parameters.Add(current, list);
                            list = new ArrayList();
                        }
                        current = split[1];
                        split[2] = remover.Replace(split[2], "$1");
                        list.Add(split[2]);
                        if (!m_parameters.ContainsKey(current))
                            m_parameters.Add(current, list);
                        current = null;
                        list = new ArrayList();
                        break;
                }
            }

            // Stores a switch still pending at the end, such as a trailing "-isi".
            if (current != null)
                if (!m_parameters.ContainsKey(current))
                    m_parameters.Add(current, list);
        }

        /// <summary>
        /// Returns null for a switch that was never given.
        /// </summary>
        public ArrayList this[string Param]
        {
            get { 
                return (ArrayList)m_parameters[Param]; 
            }
        }
    }
}
