/*
 * Shows the captions of a signal-flow view's buttons and one label in the language selected by
 * LanguageConfig.LangCode. ChangeLanuage gives each control the entry at that code from its own
 * LanguageConfig member. The constructor only builds the controls and does not call ChangeLanuage,
 * so a caller must call it to apply a language.
 */
using System.Windows;
using System.Windows.Controls;

using WpfApp.Configuration;


namespace WpfApp.View.SimpleView
{
    /// <summary>
    /// Interaction logic for SignalFlowView.xaml
    /// </summary>
    public partial class SignalFlowView : BaseView
    {
        public SignalFlowView()
        {
            // Creates the named controls declared in the XAML; ChangeLanuage writes to those
            // fields, so it can only run after this.
            InitializeComponent();
        }
        
        /// <summary>
        /// Reads LangCode again for each control. Every caption member must have an entry at that
        /// code, or that lookup fails and any later controls keep their old text.
        /// </summary>
        public void ChangeLanuage()
        {
            btn_AES_inp.Content = LanguageConfig.AES_inp[LanguageConfig.LangCode];
            btn_analog_inp.Content = LanguageConfig.analog_inp[LanguageConfig.LangCode];
            btn_dante_inp.Content = LanguageConfig.dante_inp[LanguageConfig.LangCode];
            btn_inp_Delay.Content = LanguageConfig.inp_Delay[LanguageConfig.LangCode];
            btn_inp_Gain.Content = LanguageConfig.inp_Gain[LanguageConfig.LangCode];
            btn_inp_G_PEQ.Content = LanguageConfig.inp_G_PEQ[LanguageConfig.LangCode];
            btn_inp_Invert.Content = LanguageConfig.inp_Invert[LanguageConfig.LangCode];
            btn_inp_Mute.Content = LanguageConfig.inp_Mute[LanguageConfig.LangCode];
            btn_inp_PEQ.Content = LanguageConfig.inp_PEQ[LanguageConfig.LangCode];
            btn_outp_Analog.Content = LanguageConfig.outp_Analog[LanguageConfig.LangCode];
            btn_outp_Dante.Content = LanguageConfig.outp_Dante[LanguageConfig.LangCode];
            btn_outp_Delay.Content = LanguageConfig.outp_Delay[LanguageConfig.LangCode];
            btn_outp_DEQ.Content = LanguageConfig.outp_DEQ[LanguageConfig.LangCode];
            btn_outp_FIR.Content = LanguageConfig.outp_FIR[LanguageConfig.LangCode];
            btn_outp_Gain.Content = LanguageConfig.outp_Gain[LanguageConfig.LangCode];
            btn_outp_G_PEQ.Content = LanguageConfig.outp_G_PEQ[LanguageConfig.LangCode];
            btn_outp_invert.Content = LanguageConfig.outp_invert[LanguageConfig.LangCode];
            btn_outp_Mute.Content = LanguageConfig.outp_Mute[LanguageConfig.LangCode];
            btn_outp_PEQ.Content = LanguageConfig.outp_PEQ[LanguageConfig.LangCode];
            btn_outp_Xover.Content = LanguageConfig.outp_Xover[LanguageConfig.LangCode];
            btn_outp_XoverLimit.Content = LanguageConfig.outp_XoverLimit[LanguageConfig.LangCode];
            // The route button's text comes from MaritxRoute, whose name does not follow the
            // button's name like the others.
            btn_route.Content = LanguageConfig.MaritxRoute[LanguageConfig.LangCode];
            btn_signRoute.Content = LanguageConfig.signRoute[LanguageConfig.LangCode];
            btn_signGen.Content  = LanguageConfig.signGen[LanguageConfig.LangCode];
            // The heading label is set the same way as the buttons, through its Content.
            lbl_sign_flow.Content = LanguageConfig.sign_flow[LanguageConfig.LangCode];
        }

    }
}
