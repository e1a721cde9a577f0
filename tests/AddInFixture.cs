using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using EvvoLix;
using Microsoft.Office.Interop.MSProject;
using Microsoft.Win32;
using ScheduleInspector;
using Xunit;
using Application = System.Windows.Forms.Application;
using Timer = System.Windows.Forms.Timer;

namespace Tests
{
    /// <summary>
    /// A fresh installation for each test: a registry key and a local folder of its own, on which
    /// the add-in starts on a stand-in Project with the code's own trial. A timer answers message
    /// boxes with AnswerBox, keeping "caption: text" in m_listBoxes, and hands every other window
    /// it finds shown to m_handler, from the message loop of that window, so that the handler may
    /// open further windows; a window the handler does not take is closed. After 30 seconds
    /// without a new Drive every window is closed, so that no test blocks. A failure inside the
    /// handler is raised by Drive, or else by Dispose.
    /// </summary>
    public abstract class AddInFixture : IDisposable
    {
        protected MSProjectApplication m_app;
        protected ThisAddIn m_addIn;
        protected Project m_project;
        protected string m_sLocalDir;
        protected List<string> m_listBoxes = new List<string>();
        /// <summary>
        /// What AnswerBox gives a message box.
        /// </summary>
        protected DialogResult m_eBoxAnswer = DialogResult.OK;
        /// <summary>
        /// Takes a shown window and returns false to have it closed; while null, windows are left
        /// alone.
        /// </summary>
        protected Func<Form, bool> m_handler;
        protected Exception m_exception;
        private string m_sSavedSubKey;
        private Timer m_timer;
        private HashSet<Form> m_setSeen = new HashSet<Form>();
        private int m_nTicks;

        /// <param name="p_sDirPrefix">The start of the local folder's name in the temporary folder.</param>
        protected AddInFixture(string p_sDirPrefix)
        {
            m_sSavedSubKey = LicenseKey.s_sRegistrySubKey;
            LicenseKey.s_sRegistrySubKey = m_sSavedSubKey + " " + Guid.NewGuid().ToString("N");
            m_app = new MSProjectApplication();
            m_addIn = new ThisAddIn(m_app);
            m_addIn.ThisAddIn_Startup(m_addIn, EventArgs.Empty);
            Assert.True(m_addIn.IsLicensed());
            m_sLocalDir = Path.Combine(Path.GetTempPath(), p_sDirPrefix + Guid.NewGuid().ToString("N"));
            TopLevelObject.s_sLocalDir = m_sLocalDir;
            m_timer = new Timer();
            m_timer.Interval = 50;
            m_timer.Tick += delegate { AnswerWindows(); };
            m_timer.Start();
        }

        public virtual void Dispose()
        {
            m_addIn.ThisAddIn_Shutdown(m_addIn, EventArgs.Empty);
            Registry.CurrentUser.DeleteSubKeyTree(LicenseKey.s_sRegistrySubKey, false);
            LicenseKey.s_sRegistrySubKey = m_sSavedSubKey;
            if (Directory.Exists(m_sLocalDir))
            {
                Directory.Delete(m_sLocalDir, true);
            }
            m_timer.Dispose();
            if (m_exception != null)
            {
                throw m_exception;
            }
        }

        private void AnswerWindows()
        {
            bool bTimeout = ++m_nTicks > 600;
            Func<Form, bool> handler = m_handler;
            foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
            {
                if (bTimeout)
                {
                    m_exception = m_exception ?? new TimeoutException(form.Text);
                    form.DialogResult = DialogResult.Cancel;
                    form.Close();
                }
                else if (form.Visible && !m_setSeen.Contains(form) && form.GetType().Name == "MessageBoxForm")
                {
                    m_setSeen.Add(form);
                    FieldInfo field = form.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
                    m_listBoxes.Add(form.Text + ": " + ((field == null) ? string.Empty : (string)field.GetValue(form)));
                    form.DialogResult = AnswerBox(form);
                }
                else if (form.Visible && handler != null && m_setSeen.Add(form))
                {
                    form.BeginInvoke((MethodInvoker)delegate
                    {
                        try
                        {
                            if (!handler(form))
                            {
                                form.Close();
                            }
                        }
                        catch (Exception e)
                        {
                            m_exception = m_exception ?? e;
                            form.Close();
                        }
                    });
                }
            }
        }

        /// <summary>
        /// The answer to a message box, recorded in m_listBoxes just before.
        /// </summary>
        protected virtual DialogResult AnswerBox(Form p_box)
        {
            return m_eBoxAnswer;
        }

        /// <summary>
        /// Runs p_entry while p_handler takes the windows it shows; windows open before are not
        /// handed over. A failure inside the handler is raised afterwards.
        /// </summary>
        protected void Drive(Action p_entry, Func<Form, bool> p_handler)
        {
            Func<Form, bool> handlerBefore = m_handler;
            m_setSeen.UnionWith(Application.OpenForms.Cast<Form>());
            m_handler = p_handler;
            m_nTicks = 0;
            try
            {
                p_entry();
            }
            finally
            {
                m_handler = handlerBefore;
            }
            Exception failure = m_exception;
            m_exception = null;
            if (failure != null)
            {
                throw new Exception("Window handler failed", failure);
            }
        }

        protected Task Row(int p_nRow)
        {
            return m_project.Tasks[p_nRow];
        }

        /// <summary>
        /// Predecessors given as rows of m_project with type and lag ("3SS+2d"), each row turned
        /// into that task's unique ID, joined with the list separator.
        /// </summary>
        protected string Uid(params string[] p_asPreds)
        {
            return string.Join(CultureInfo.CurrentCulture.TextInfo.ListSeparator, p_asPreds.Select(s =>
                m_project.Tasks[int.Parse(new string(s.TakeWhile(char.IsDigit).ToArray()))].UniqueID + new string(s.SkipWhile(char.IsDigit).ToArray())));
        }

        /// <summary>
        /// The per-project statics, as TopLevelObject.GetProject sets them before any job.
        /// </summary>
        protected static void SetStatics(Project p_project)
        {
            EvvoLix.Calendar.SetStaticVariables(p_project);
            Date.SetStaticVariables(p_project);
            Duration.SetStaticVariables(p_project);
            Activity.SetStaticVariables(p_project);
            Relationship.SetStaticVariables();
        }

        /// <summary>
        /// The checker as the ribbon's button opens it on the active project.
        /// </summary>
        protected Checker OpenChecker()
        {
            TopLevelObject tlo = m_addIn.GetTopLevelObject();
            tlo.RunChecker(null);
            return Get<Checker>(tlo, "m_checker");
        }

        /// <summary>
        /// The rows of the tasks the check flagged in the checker's last run.
        /// </summary>
        protected int[] Flagged(Checker p_checker, CheckerTest.Tests p_eTest)
        {
            return m_project.Tasks.Cast<Task>().Where(t => CheckerTest.CheckTest(p_checker.GetFlags(t.UniqueID), p_eTest)).Select(t => t.ID).ToArray();
        }

        protected static T2 Get<T2>(object p_target, string p_sField)
        {
            return (T2)p_target.GetType().GetField(p_sField, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(p_target);
        }

        /// <summary>
        /// Calls the method of that name whose parameters take the arguments; an exception it
        /// throws is raised as it is.
        /// </summary>
        protected static object Call(object p_target, string p_sMethod, params object[] p_args)
        {
            MethodInfo method = p_target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)
                .First(m => m.Name == p_sMethod && m.GetParameters().Length == p_args.Length
                    && m.GetParameters().Select((p, i) => p_args[i] == null || p.ParameterType.IsInstanceOfType(p_args[i])).All(b => b));
            try
            {
                return method.Invoke(p_target, p_args);
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException;
            }
        }
    }
}
