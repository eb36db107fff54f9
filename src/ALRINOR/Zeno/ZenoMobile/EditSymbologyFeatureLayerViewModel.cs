/*
 * Edits the symbol of a map feature layer picked by the plain integer Index parameter, and writes
 * the edited symbol back to that layer.
 */
using System;
using ALRINOR.Zeno.Framework;
using ALRINOR.Zeno.Map;
using log4net;
using MvvmCross.Core.ViewModels;

namespace ALRINOR.Zeno.ZenoMobile
{
	public class EditSymbologyFeatureLayerViewModel : EditSymbologyBaseViewModel
	{
		private static readonly ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

		public EditSymbologyFeatureLayerViewModel()
		{
		}
		
		public override void Initialize(IMvxBundle parameters)
		{
			base.Initialize(parameters);

			// No local try block, so errors here reach InitFromBundle, which logs them.
			this.TypedSymbol = GetTypedSymbol(((IFeatureLayer)Layer).Symbol);
		}

		public override void UpdateSymbolOnLayer(ISymbol symbol)
		{
			try 
			{
				((IFeatureLayer)this.Layer).Symbol = symbol;
			}
			catch(Exception exc)
			{
				log.Error(exc);
			}
		}
	}
}
