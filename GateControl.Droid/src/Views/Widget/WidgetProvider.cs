/*
 * App-widget receiver that keeps home-screen gate buttons in step with the WidgetModel list stored
 * under "widgetKey". OnUpdate redraws each requested widget that has a stored model and skips the
 * rest, while OnDeleted removes the models of deleted widgets. UpdateAppWidget binds a widget's
 * layout to a pending intent that starts UpdateService with the gate's SimId and index, so a tap
 * opens that gate.
 */
namespace GateControl.Droid.Views.Widget
{
    using System.Collections.Generic;
    using Android.App;
    using Android.Appwidget;
    using Android.Content;
    using Android.Widget;
    using Android.Net;
    using GateControl.Droid.Utils;

    [BroadcastReceiver]
    [IntentFilter(new[] { "android.appwidget.action.APPWIDGET_UPDATE" })]
    [MetaData("android.appwidget.provider", Resource = "@xml/widget_provider")]
    public class WidgetProvider : AppWidgetProvider
    {
        public override void OnDeleted(Context context, int[] appWidgetIds)
        {
            base.OnDeleted(context, appWidgetIds);

            var appSettings = AppSettings.GetInstance(context);

            var allWidgetData = appSettings.ReadValue<List<WidgetModel>>("widgetKey", new List<WidgetModel>());
            foreach (var widgetId in appWidgetIds)
            {
                // All stored models with a deleted id are removed, including duplicates, and ids
                // with no stored model are skipped.
                allWidgetData.RemoveAll(model => model.Id == widgetId);
            }

            // The whole filtered list is written back, so models of widgets that remain are kept.
            appSettings.SaveValue("widgetKey", allWidgetData);
        }

        public override void OnUpdate(Context context, AppWidgetManager appWidgetManager, int[] appWidgetIds)
        {
            var appSettings = AppSettings.GetInstance(context);

            var allWidgetData = appSettings.ReadValue<List<WidgetModel>>("widgetKey", new List<WidgetModel>());
            foreach (var widgetId in appWidgetIds)
            {
                // Find returns the first model with this id; a widget with no stored model is not
                // redrawn.
                WidgetModel widgetModel = allWidgetData.Find(widgetDatas => widgetDatas.Id == widgetId);

                if (widgetModel != null)
                {
                    UpdateAppWidget(context, appWidgetManager, widgetModel);
                }
            }
        }

        internal static void UpdateAppWidget(Context context, AppWidgetManager widgetManager, WidgetModel widgetModel)
        {
            var widgetLayout = new RemoteViews(context.PackageName, Resource.Layout.widget_layout);
            var intent = new Intent(context, typeof(UpdateService));
            intent.SetData(Uri.Parse("gc://widget/id/" + widgetModel.Id));

            intent.PutExtra(UpdateService.ExtraGateKey, widgetModel.SimId);
            intent.PutExtra(UpdateService.ExtraGateIndex, widgetModel.GateIndex);

            // UpdateCurrent replaces the extras of an existing matching pending intent, so a
            // redraw picks up a changed SimId or gate index.
            var pendingIntent = PendingIntent.GetService(context, 0, intent, PendingIntentFlags.UpdateCurrent);

            // The tap target is the whole button_layout; the name and icon come from the stored
            // model, and the update applies only to this widget's id.
            widgetLayout.SetOnClickPendingIntent(Resource.Id.button_layout, pendingIntent);
            widgetLayout.SetTextViewText(Resource.Id.tv_button_gate_name, widgetModel.GateName);
            widgetLayout.SetImageViewResource(Resource.Id.icon_button_image, widgetModel.ImageId);
            widgetManager.UpdateAppWidget(widgetModel.Id, widgetLayout);
        }
    }
}
