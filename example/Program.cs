// Does the host program's part: loads the corridor plug-in, writes a model to the device stand-in
// through one script, reads it back through another, then stores and converts the feature data.
// Usage: dotnet run --project example -- <scriptId> <featureVersion> [Name=value ...] [--to <version>]
using System;
using System.Collections.Generic;
using CommLayer;
using FeatureGenerics.DataHandler;
using FeatureGenerics.Scripts;
using FeatureGenerics.ViewModel;
using NetworkLayout;

// Needs at least a script id and an integer feature version; anything less prints the usage and
// exits with code 1.
if (args.Length < 2 || !int.TryParse(args[1], out int featureVersion))
{
    Console.WriteLine("usage: <scriptId> <featureVersion> [Name=value ...] [--to <version>]");
    return 1;
}
string scriptId = args[0];

FeatureCorridor.FeatureCorridor plugin = new FeatureCorridor.FeatureCorridor();
// InitializeViewModel must follow GetViewModel before the model is used; the cast below throws
// InvalidCastException if the plug-in returns another model type.
FeatureViewModel model = plugin.GetViewModel(featureVersion);
plugin.InitializeViewModel(null, model);
Console.WriteLine($"feature {model.FeatureId}, version {model.FeatureVersion}, HasFadeDelayTime {((FeatureCorridor.CorridorViewModel)model).HasFadeDelayTime}");
foreach (KeyValuePair<string, Parameter> parameter in model.Parameters)
    Console.WriteLine($"  {parameter.Key} ({parameter.Value.Label}) = {parameter.Value.ValueObject} {parameter.Value.Unit}");

int? targetVersion = null;
// Settings start at the third argument: "--to N" sets the conversion target and skips N,
// "Enabled=true" or "false" sets Enabled, and "Key=int" sets a parameter by its dictionary key,
// such as BackGroundLevel=10; anything else stops with code 1.
for (int i = 2; i < args.Length; i++)
{
    if (args[i] == "--to" && i + 1 < args.Length && int.TryParse(args[i + 1], out int to))
    {
        targetVersion = to;
        i++;
        continue;
    }
    // Splitting into at most two parts keeps any later '=' inside the value, which then fails to
    // parse.
    string[] pair = args[i].Split('=', 2);
    if (pair.Length == 2 && pair[0] == "Enabled" && bool.TryParse(pair[1], out bool enabled))
        model.Enabled = enabled;
    else if (pair.Length == 2 && model.Parameters.ContainsKey(pair[0]) && int.TryParse(pair[1], out int value))
        ((Parameter<int>)model.Parameters[pair[0]]).Value = value;
    else
    {
        Console.WriteLine($"unknown setting or value: {args[i]}");
        return 1;
    }
}

CommunicationManager device = new CommunicationManager();
NetworkNode node = new NetworkNode();
FeatureScript script = plugin.GetScript(scriptId, device);
if (script == null)
{
    Console.WriteLine($"unknown script: {scriptId}");
    return 1;
}
FeatureDataHandlerBase handler = plugin.GetDataHandler(model);
// A value outside a script's range throws while only queuing, so a refused model sends nothing to
// the device.
try
{
    handler.QueueWrite(script, node);
}
catch (ArgumentException exception)
{
    Console.WriteLine(exception.Message);
    return 1;
}
script.Execute();
Console.WriteLine("device log:");
foreach (string line in device.Log)
    Console.WriteLine($"  {line}");

// A fresh model of the same version and a new script of the same id read the same items back;
// ReadScriptData must come after Execute, which is what fills the script's FeatureData.
FeatureViewModel readModel = plugin.GetViewModel(featureVersion);
plugin.InitializeViewModel(null, readModel);
FeatureDataHandlerBase readHandler = plugin.GetDataHandler(readModel);
FeatureScript readScript = plugin.GetScript(scriptId, device);
readHandler.QueueRead(readScript, node);
readScript.Execute();
readHandler.ReadScriptData(readScript);
Console.WriteLine("read back:");
foreach (KeyValuePair<string, Parameter> parameter in readModel.Parameters)
    Console.WriteLine($"  {parameter.Key} = {parameter.Value.ValueObject}");
Console.WriteLine($"  Enabled = {readModel.Enabled}");
Console.WriteLine($"equals written model: {readModel.EqualsViewModelFromDevice(model, true, true)}");

// The stored data comes from the written model's handler, and ConvertData changes it in place, so
// the second print shows the converted version and items.
FeatureData data = handler.GetFeatureData();
PrintData(data);
if (targetVersion.HasValue)
{
    if (handler.Conversion.ConversionPossible(data, targetVersion.Value))
    {
        handler.Conversion.ConvertData(data, targetVersion.Value, new List<string>());
        PrintData(data);
    }
    else
        Console.WriteLine($"conversion to version {targetVersion} is not possible");
}
return 0;

static void PrintData(FeatureData data)
{
    Console.WriteLine($"feature data, version {data.FeatureVersion}:");
    // Each item is a one-row table whose single column is named by the item, as GetFeatureData
    // builds it.
    foreach (FeatureItemData item in data.ItemData.Values)
        Console.WriteLine($"  {item.ItemName} = {item.FeatureData.Rows[0][item.ItemName]}");
}
