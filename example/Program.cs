/*
 * Hosts the plug-in from the console, taking the terminal name, restaurant name and department
 * code from three arguments, and disposes it after Enter.
 */
using System;
using Resto.Front.Api;

PluginContext.Log = new HostLog(Console.Out);
var terminal = new Terminal { Id = Guid.NewGuid(), Name = args[0] };
var restaurant = new Restaurant { Name = args[1], DepartmentCode = args[2] };
PluginContext.Operations = new HostOperations(terminal, restaurant);

using var plugin = new Plugin.EntryPoint();
Console.ReadLine();
