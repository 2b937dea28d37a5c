/*
 * Initializes the application's modules in a fixed sequence and registers shared services in
 * Workflow, and separately overrides WPF default metadata for fonts and tooltips. Initialize
 * closes Trace, reports available memory to telemetry and registers a started MemoryLogger, then
 * initializes the two CommonModules, the model, database, editor, replayer, import and data-view
 * modules, checks user pack ids, and initializes licensing. It registers a HudBaseController
 * before the HUD module initializes, starts range research, and finally registers the loaded
 * marked-hands provider.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using Common;
using ZenreVex.Common;
using ZenreVex.Database;
using ZenreVex.DataView;
using ZenreVex.Hud;
using ZenreVex.Import;
using ZenreVex.Model;
using ZenreVex.PopupHudEditor;
using ZenreVex.RangeResearch;
using ZenreVex.Replayer;
using ZenreVex.Telemetry;
using HudBase;
using Microsoft.Practices.Prism.Events;

namespace ZenreVex
{
    public class ZenreVexModule
    {      
        /// <param name="eventAggregator">client can specify null</param>
        public void Initialize(IEventAggregator eventAggregator = null)
        {
            Trace.Close();

            Telemetric.Main.TrackMetric(TeleMetrics.AvailableMemoryMb, new MemoryProvider().GetAvailableMemoryMb());

            Workflow.RegisterInstance(new MemoryLogger().Start());
            // The optional event aggregator is passed on only to the global Common module.
            new global::Common.CommonModule().Initialize(eventAggregator);

            new ZenreVex.Common.CommonModule().Initialize();

            new ModelModule().Initialize();
            new DatabaseModule().Initialize();
            new EditorModule().Initialize();
            new ReplayerModule().Initialize();
            new ImportModule().Initialize();
            new DataViewModule().Initialize();
            PacksProvider.CheckUserPacksIds();
            new LicenseModule().Initialize();

            Workflow.RegisterInstance(new HudBaseController());
            new HudModule().Initialize();

            new RangeResearchModule().Init();

            Workflow.RegisterInstance<IMarkedHandsProvider>(
                new MarkedHandsProvider().Load());
        }

        public static void OverrideMetadata()
        {
            // Roboto is loaded from the materialgglDesign assembly's resources through a pack URI.
            var fontFamily = new FontFamily(
                new Uri("pack://application:,,,/materialgglDesign;component/", UriKind.Absolute),
                "./Resources/Roboto/#Roboto");

            // Every TextElement and TextBlock that sets no font of its own now defaults to Roboto;
            // WPF rejects a second metadata override for the same type, so this must run only once
            // per process.
            TextElement.FontFamilyProperty.OverrideMetadata(typeof(TextElement),
                new FrameworkPropertyMetadata(fontFamily));
            TextBlock.FontFamilyProperty.OverrideMetadata(typeof(TextBlock),
                new FrameworkPropertyMetadata(fontFamily));

            // A duration of int.MaxValue milliseconds keeps tooltips open in practice for as long
            // as the pointer stays over them.
            ToolTipService.ShowDurationProperty.OverrideMetadata(typeof(DependencyObject),
                new FrameworkPropertyMetadata(int.MaxValue));
        }
    }
}
