// Stand-in for the Welririx console framework (Welririx.Core): the maker's framework cannot be had,
// so this plain replacement holds only the members that the applet uses. See README.md.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Resources;
using System.Xml.Linq;
using Welririx.Core.AccessControl;
using Welririx.Core.Business;

namespace Welririx.Core
{
    /// <summary>
    /// Severity of a result entry
    /// </summary>
    public enum ResultSeverity
    {
        NoDataFound,
        Error
    }

    /// <summary>
    /// Outcome of an operation: the entries of every result added into it.
    /// A no-data-found entry leaves the result a success; an error entry makes it fail.
    /// </summary>
    public class Result
    {
        private readonly List<Result> m_Entries = new List<Result>();
        private readonly long m_Code;
        private readonly ResultSeverity m_Severity;
        private readonly string m_Message;

        private Result()
        {
        }

        public Result(object source, long code, ResultSeverity severity, string message)
        {
            m_Code = code;
            m_Severity = severity;
            m_Message = message;
            m_Entries.Add(this);
        }

        public static Result Success
        {
            get { return new Result(); }
        }

        public bool IsSuccess
        {
            get { return m_Entries.All(l_Entry => l_Entry.m_Severity != ResultSeverity.Error); }
        }

        public bool IsNoDataFound
        {
            get { return m_Entries.Any(l_Entry => l_Entry.m_Severity == ResultSeverity.NoDataFound); }
        }

        public static Result operator +(Result p_Left, Result p_Right)
        {
            Result l_Result = new Result();
            l_Result.m_Entries.AddRange(p_Left.m_Entries);
            l_Result.m_Entries.AddRange(p_Right.m_Entries);
            return l_Result;
        }

        public override string ToString()
        {
            if (m_Entries.Count == 0)
            {
                return "Success";
            }
            return string.Join("; ", m_Entries.Select(l_Entry => l_Entry.m_Severity + " " + l_Entry.m_Code + ": " + l_Entry.m_Message));
        }
    }

    /// <summary>
    /// Values that stand for "not set"
    /// </summary>
    public static class NullDefault
    {
        public const int IntDefault = 0;
        public const short ShortDefault = 0;
        public const string StringDefault = "";
        public const bool BoolDefault = false;
    }

    /// <summary>
    /// Conversions that read a database null or a missing value as the null default
    /// </summary>
    public static class Converter
    {
        public static int CastToInt(object p_Value)
        {
            return (p_Value == null || p_Value is DBNull) ? NullDefault.IntDefault : Convert.ToInt32(p_Value);
        }

        public static string CastToString(object p_Value)
        {
            return (p_Value == null || p_Value is DBNull) ? NullDefault.StringDefault : Convert.ToString(p_Value);
        }

        public static int ConvertToInt32(string p_Value)
        {
            return Convert.ToInt32(p_Value);
        }
    }

    /// <summary>
    /// The console application: its settings (set by the host), components, strings and log.
    /// </summary>
    public static class ServerApplication
    {
        /// <summary>The SQLite database file of the console</summary>
        public static string DatabaseFile { get; set; }
        /// <summary>The folder of the applet's pages and views</summary>
        public static string PagesFolder { get; set; }
        /// <summary>The folder of the configuration files</summary>
        public static string ConfigFolder { get; set; }

        /// <summary>
        /// Creates the business component whose full type name is the moniker and hands it the user
        /// </summary>
        public static object NewComponent(string p_Moniker, AppUser p_User)
        {
            object l_Component = Activator.CreateInstance(FindType(p_Moniker));
            BusinessComponent l_Business = l_Component as BusinessComponent;
            if (l_Business != null)
            {
                l_Business.CurrentUser = p_User;
            }
            return l_Component;
        }

        public static void LogEntry(string p_Message, Result p_Result)
        {
            Trace.WriteLine(p_Message + " (" + p_Result + ")");
        }

        internal static Type FindType(string p_FullName)
        {
            Type l_Type = AppDomain.CurrentDomain.GetAssemblies().Select(l_Assembly => l_Assembly.GetType(p_FullName)).FirstOrDefault(l_Found => l_Found != null);
            if (l_Type == null)
            {
                throw new TypeLoadException("No type named " + p_FullName);
            }
            return l_Type;
        }

        /// <summary>
        /// Localized strings, read from the string resources of the source's own type
        /// </summary>
        public static class Strings
        {
            public static string LoadLocalString(string p_Id, object p_Source)
            {
                try
                {
                    return new ResourceManager(p_Source.GetType()).GetString(p_Id) ?? p_Id;
                }
                catch (MissingManifestResourceException)
                {
                    return p_Id;
                }
            }

            public static void LoadLocalString(ref string p_Text, object p_Source, string p_Id, string[] p_Args)
            {
                p_Text = string.Format(LoadLocalString(p_Id, p_Source), p_Args);
            }
        }
    }

    /// <summary>
    /// Configuration sections, each read from its file in the configuration folder
    /// </summary>
    public static class ConfigContext
    {
        /// <summary>
        /// Reads [name].config into the section class Welririx.Core.ConfigurationNew.Derived.[name].[name]Config
        /// </summary>
        public static object GetConfig(string p_Name)
        {
            XElement l_Root = XElement.Load(Path.Combine(ServerApplication.ConfigFolder, p_Name + ".config"));
            Type l_Section = ServerApplication.FindType("Welririx.Core.ConfigurationNew.Derived." + p_Name + "." + p_Name + "Config");
            return Activator.CreateInstance(l_Section, l_Root);
        }
    }
}
