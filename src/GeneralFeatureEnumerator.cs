/*
 * Adds a language selector to the base feature enumerator and passes itself in, so the selector
 * reaches ClientManager settings through it.
 */
using CxHDAudioAPILib;
using SmartAudio.Core;
using SmartAudio.Core.Client;

namespace SmartAudio.General
{
	public sealed class GeneralFeatureEnumerator : AudioFeatureEnumerator
	{
        public GeneralFeatureEnumerator(CxHDAudioFactory audioFactory)
            : base(audioFactory)
        {
            LanguageSelection = new LanguageSelection(this);
        }

        public LanguageSelection LanguageSelection { get; set; }
	}
}
