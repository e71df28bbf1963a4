using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace ValdaBex
{
    public class BodyConverter
    {
        Outlook.MailItem mi;

        public BodyConverter(Outlook.MailItem item)
        {
            mi = item;
        }

        public bool RestoreHtmlBackup()
        {
            bool ret = false;
            Outlook.UserProperties ups = mi.UserProperties;
            using (_COM comps = new _COM(ups))
            {
                Outlook.UserProperty up = null;
                int i;
                for (i = 1; i <= ups.Count; i++)
                {
                    up = ups.Item(i);
                    if (up.Name == ProcessSentItems.USERPROPERTY_HTMLBACKUP)
                    {
                        break;
                    }
                    else
                    {
                        new _COM(up).Dispose();
                        up = null;
                    }
                }

                if (up != null)
                {
                    using (_COM compup = new _COM(up))
                    {
                        string html = up.Value as string;
                        if (html != null)
                        {
                            try
                            {
                                byte[] data = MailEncoding().GetBytes(html);
                                MAPI.SetMAPIProperty(mi.MAPIOBJECT, MAPI.PR_HTML, data);
                            }
                            catch { }
                        }
                    }
                    ups.Remove(i);

                    ret = true;
                }
            }

            return ret;
        }
        private Encoding MailEncoding()
        {
            int cpID = MAPI.GetMAPIPropertyInt32(mi.MAPIOBJECT, MAPI.PR_INTERNET_CPID);
            if (cpID != 0)
            {
                return Encoding.GetEncoding(cpID);
            }
            else
            {
                return Encoding.ASCII;
            }
        }
        public bool InjectSnippetFromProperty()
        {
            const string Propname = ProcessSentItems.USERPROPERTY_HTMLSNIPPET;
            string originalHtmlSnippet = null;

            Outlook.UserProperties ups = mi.UserProperties;

            using (_COM p1 = new _COM(ups))
            {
                Outlook.UserProperty up = ups.Item(Propname);
                if (up != null)
                {
                    using (_COM comp2 = new _COM(up))
                    {
                        try
                        {
                            originalHtmlSnippet = (string)up.Value;
                        }
                        catch(Exception ex)
                        {
                            Logger.Log("Error", ex.Message + ex.StackTrace);
                        }
                    }
                }

                if (string.IsNullOrEmpty(originalHtmlSnippet))
                    return false;

                byte[] bin = MAPI.GetMAPIByteArray(mi.MAPIOBJECT, MAPI.PR_HTML);
                if (bin == null)
                {
                    mi.Save();

                    bin = MAPI.GetMAPIByteArray(mi.MAPIOBJECT, MAPI.PR_HTML);
                }

                var encoding = MailEncoding();
                string originalHtml = bin == null ? mi.HTMLBody : encoding.GetString(bin);

                if (String.IsNullOrEmpty(originalHtml))
                    return false;

                if (originalHtml.IndexOf(originalHtmlSnippet, StringComparison.InvariantCultureIgnoreCase)>=0)
                    return false;

                int tagStart = 0;
                int surrounding = 0;
                char[] chars = new char[] { '<', '>' };
                int insertPos = -1;

                while (true)
                {
                    int pos = originalHtml.IndexOfAny(chars, tagStart);
                    if (pos < 0)
                    {
                        break;
                    }

                    if (originalHtml[pos] == '<')
                    {
                        if (originalHtml.Substring(pos, 4) == "<!--")
                        {
                            pos = originalHtml.IndexOf("-->", pos + 4);
                            if (pos < 0)
                            {
                                break;
                            }
                            pos += 2;
                        }
                        else
                        {
                            surrounding++;
                        }
                    }
                    else
                    {
                        surrounding--;
                        if (surrounding == 0)
                        {
                            string s = originalHtml.Substring(tagStart, pos - tagStart).Trim().ToLower();
                            if (s == "body" || s.Length>4 && s.StartsWith("body")&&Char.IsWhiteSpace(s[4]))
                            {
                                insertPos = pos + 1;
                                break;
                            }
                        }
                    }

                    tagStart = pos + 1;
                }

                if (insertPos < 0)
                {
                    insertPos = originalHtml.IndexOf("<body>", StringComparison.InvariantCultureIgnoreCase);
                    if (insertPos > 0)
                        insertPos += 6;
                }

                if (insertPos < 0)
                {
                    insertPos = originalHtml.IndexOf("<html>", StringComparison.InvariantCultureIgnoreCase);
                    if (insertPos > 0)
                        insertPos += 6;
                }

                Outlook.UserProperty upbk = ups.Item(ProcessSentItems.USERPROPERTY_HTMLBACKUP);
                if (upbk == null)
                {
                    upbk = ups.Add(ProcessSentItems.USERPROPERTY_HTMLBACKUP,
                        Outlook.OlUserPropertyType.olText, false, Type.Missing);
                }

                using (_COM comp3 = new _COM(upbk))
                {
                    upbk.Value = originalHtml;
                }

                upbk = ups.Item(ProcessSentItems.USERPROPERTY_TEXTBACKUP);
                if (upbk == null)
                {
                    upbk = ups.Add(ProcessSentItems.USERPROPERTY_TEXTBACKUP,
                        Outlook.OlUserPropertyType.olText, false, Type.Missing);
                }

                using (_COM comp4 = new _COM(upbk))
                {
                    upbk.Value = MAPI.GetMAPIPropertyString(mi.MAPIOBJECT, MAPI.PR_BODY);
                }

                new RALDEDEX.MAPIWrapper();

                originalHtmlSnippet = originalHtmlSnippet.Remove(originalHtmlSnippet.IndexOf("http://"), 7);

                string html;
                if (insertPos <= 0)
                    html = originalHtml + originalHtmlSnippet;
                else
                    html = originalHtml.Substring(0, insertPos) + originalHtmlSnippet + originalHtml.Substring(insertPos);
                byte[] data = encoding.GetBytes(html);

                MAPI.SetMAPIProperty(mi.MAPIOBJECT, MAPI.PR_HTML, data);

                return false;
            }
        }

		public bool CleanPlainTextFormat()
        {

            const string Propname = ProcessSentItems.USERPROPERTY_TEXTBACKUP;
			string originalText = null;
            var userProps = mi.UserProperties;

            using (var compUserProps = new _COM(userProps))
            {
                Outlook.UserProperty userProp = userProps.Item(Propname);
                if (userProp != null)
                {
                    using (_COM xcomp2 = new _COM(userProp))
                    {
                        try
                        {
                            originalText = (string)userProp.Value;
                        }
                        catch (Exception ex)
                        {
                            Logger.Log("Error", ex.Message + ex.StackTrace);
                        }
                    }
                }

                if (string.IsNullOrEmpty(originalText))
                    return false;

                new RALDEDEX.MAPIWrapper();
        		Logger.Log("debug", String.Format("originalText = {0}", originalText));
				Logger.Log("debug", String.Format("MAPI.PR_BODY1 = {0}", MAPI.GetMAPIPropertyString(mi.MAPIOBJECT, MAPI.PR_BODY)));

                var encoding = MailEncoding();
                byte[] data = encoding.GetBytes(originalText);
                {
                    MAPI.SetMAPIProperty(mi.MAPIOBJECT, MAPI.PR_BODY, data);
                    MAPI.SetMAPIProperty(mi.MAPIOBJECT, MAPI.PR_BODY_HTML, data);
                }
				Logger.Log("debug", String.Format("tot = {0}", MAPI.GetMAPIPropertyString(mi.MAPIOBJECT, MAPI.PR_BODY)));
            }
            return false;
		}
    }
}
