/*
 * Shows, in a window titled with a module's name, the use cases that module appears in, split into
 * six lists by the tag each entry carries. ParseUsecases strips each entry's tag prefix, routes it
 * to its category and binds all six lists, putting "None" in any list that stays empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Threading;

namespace QACT_v3.OpenDspDesigner.ModuleManager.Views
{
    /// <summary>
    /// Interaction logic for UseCaseWindow.xaml
    /// </summary>
    public partial class UseCaseWindow : System.Windows.Window
    {
        public UseCaseWindow(string mName, List<string> usecaseNames)
        {
            InitializeComponent();
            this.Title = mName;
            ParseUsecases(usecaseNames);
        }

        private void ParseUsecases(List<string> usecaseNames)
        {
            List<string> audioPoppUseCases = new List<string>();
            List<string> audioCoppUseCases = new List<string>();
            List<string> voicePoppUseCases = new List<string>();
            List<string> voiceCoppUseCases = new List<string>();
            List<string> LSMUseCases = new List<string>();
            List<string> AFEUseCases = new List<string>();

            // remove the tags from names and sort the use cases by Table
            foreach (string UCName in usecaseNames)
            {
                // Tags are tested in this order and the first match wins, so an entry containing
                // both "Voice POPP" and "LSM" goes to the voice POPP list. Entries with none of
                // the tags are dropped.
                if (UCName.Contains("Voice POPP"))
                {
                    // The prefix is removed by length from the start, on the rule that each entry
                    // begins with its full tag; for example "Voice POPP usecase: Call" becomes
                    // "Call".
                    voicePoppUseCases.Add(UCName.Remove(0, "Voice POPP usecase: ".Length));
                }
                else if (UCName.Contains("Voice COPP"))
                {
                    voiceCoppUseCases.Add(UCName.Remove(0, "Voice COPP usecase: ".Length));
                }
                else if (UCName.Contains("LSM"))
                {
                    LSMUseCases.Add(UCName.Remove(0, "LSM usecase: ".Length));
                }
                else if (UCName.Contains("Audio COPP"))
                {
                    audioCoppUseCases.Add(UCName.Remove(0, "Audio COPP usecase: ".Length));
                }
                else if (UCName.Contains("Audio POPP"))
                {
                    audioPoppUseCases.Add(UCName.Remove(0, "Audio POPP usecase: ".Length));
                }
                else if (UCName.Contains("AFE"))
                {
                    AFEUseCases.Add(UCName.Remove(0, "AFE usecase: ".Length));
                }
            }

            // An empty category shows a single "None" entry instead of a blank list.
            if (audioPoppUseCases.Count == 0)
            {
                audioPoppUseCases.Add("None");
            }

            if (AFEUseCases.Count == 0)
            {
                AFEUseCases.Add("None");
            }

            if (audioCoppUseCases.Count == 0)
            {
                audioCoppUseCases.Add("None");
            }

            if (voicePoppUseCases.Count == 0)
            {
                voicePoppUseCases.Add("None");
            }

            if (voiceCoppUseCases.Count == 0)
            {
                voiceCoppUseCases.Add("None");
            }

            if (LSMUseCases.Count == 0)
            {
                LSMUseCases.Add("None");
            }

            // Audio POPP use cases go to m_UsecaseView, the one list whose name carries no
            // category.
            m_UsecaseView.ItemsSource = audioPoppUseCases;
            m_AFEUsecaseView.ItemsSource = AFEUseCases;
            m_AudioCoppUsecaseView.ItemsSource = audioCoppUseCases;
            m_VoicePoppUsecaseView.ItemsSource = voicePoppUseCases;
            m_LSMUsecaseView.ItemsSource = LSMUseCases;
            m_VoiceCoppUsecaseView.ItemsSource = voiceCoppUseCases;
        }

        private void onCancel(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
