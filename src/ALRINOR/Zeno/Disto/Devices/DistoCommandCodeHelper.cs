/*
 * Maps device command and event enum members to their wire codes through
 * DistoCommandInfoAttribute, and turns a received text line into a typed event-args object.
 * GetParameters splits a response into a command name and numbered parameters. The name is matched
 * against every member of DistoCommands and DistoEventCodes, and the matched attribute's
 * EventArgType is built through its constructor that takes the parameter dictionary. Every lookup
 * reflects over the enum types again; nothing is cached.
 */
using System;
using System.Collections.Generic;

namespace ALRINOR.Zeno.Disto.Devices
{
    /// <summary>
    /// Attached to enum members. CommandCode is the text sent or matched on the wire, and Protocol
    /// selects the transport in the sending queue. EventArgType needs a constructor taking
    /// Dictionary&lt;int, string&gt; for CreateCommandEventArgs to build it.
    /// </summary>
    internal class DistoCommandInfoAttribute : Attribute
    {
        public string CommandCode { get; set; }
        public CommandProtocol Protocol { get; set; }
       
        public Type EventArgType { get; set; }


        public DistoCommandInfoAttribute(string commandCode, CommandProtocol protocol, Type eventArgType)
        {
            CommandCode = commandCode;
            Protocol = protocol;
            EventArgType = eventArgType;
        }

    }

    internal static class DistoCommandCodeHelper
    {
        internal static DistoCommandInfoAttribute GetCommandInfo(Enum command)
        {
            // An undefined numeric value has no member with that name, so the method returns null
            // for it.
            var typeInfo = command.GetType().GetMember(command.ToString());
            if(typeInfo != null && typeInfo.Length > 0)
            {
                var attribute = typeInfo[0].GetCustomAttributes(typeof(DistoCommandInfoAttribute), false);
                if (attribute != null && attribute.Length > 0)
                {
                    return (DistoCommandInfoAttribute) attribute[0];
                }
            }

            return null;
        }

		/// <summary>
		/// Unlike the string overload of GetCommandInfo, this compares codes case-sensitively and
		/// returns DistoCommands.Invalid rather than null when nothing matches. DistoCommands
		/// members are checked before DistoEventCodes, so a code shared by both resolves to the
		/// command.
		/// </summary>
		internal static Enum GetEnum(string commandText)
		{

			var enums = new List<Enum>();
			enums.AddRange(GetValues(DistoCommands.Ping));
			enums.AddRange(GetValues(DistoEventCodes.LevelStatus));

			foreach (var e in enums)
			{
				var attribute = GetCommandInfo(e);
				if (attribute != null && attribute.CommandCode == commandText)
				{
					return e;
				}
			}
			return DistoCommands.Invalid;

		}

        internal static DistoCommandInfoAttribute GetCommandInfo(string commandText)
        {

            var enums = new List<Enum>();
            // Ping and LevelStatus only select the two enum types; every member of both is
            // searched.
            enums.AddRange(GetValues(DistoCommands.Ping));
            enums.AddRange(GetValues(DistoEventCodes.LevelStatus));

            foreach (var e in enums)
            {
                var attribute = GetCommandInfo(e);
                if (attribute != null && attribute.CommandCode.Equals(commandText, StringComparison.CurrentCultureIgnoreCase))
                {
                    return attribute;
                }
            }
            return null;
        }

        internal static IEnumerable<Enum> GetValues(Enum enumeration)
        {
            var enums = new List<Enum>();

            // The public static fields of an enum type are exactly its declared members, so this
            // returns all of them; the value passed in only selects the type.
            foreach (var fi in enumeration.GetType().GetFields(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public))
            {
                enums.Add((Enum)fi.GetValue(enumeration));
            }

            return enums;

        }



		/// <summary>
		/// Example: "Cmd: 1:12.5 2:#abc" gives {0:"Cmd", 1:"12.5", 2:"abc"}. The last character of
		/// the first token is dropped. Each other token is split at its first colon into an integer
		/// key and a value, and a '#' right after the colon is stripped. Values cannot contain
		/// spaces, because the line is split on spaces.
		/// </summary>
		internal static Dictionary<int,string> GetParameters(string responseString)
		{
            //1st a: x:99.88 x:0.00 x:0.00 x:0.75 x:118.00

			var eventArgsParts = responseString.Trim().Split(' ');
			var Params = new Dictionary<int, string>();

            //Add commandesho as is
            var command = eventArgsParts[0].Remove(eventArgsParts[0].Length-1,1);
			Params.Add(0, command);

			foreach (var part in eventArgsParts)
			{
                // Skips any token whose text equals the first token, not only the token at the
                // first position.
                if(!(eventArgsParts[0] == part))
                {
                    try
                    {
                        //x:c
                        var idx = part.IndexOf(':');
                        // A token without a colon gives idx -1, and a token ending in a colon
                        // indexes past its end. Both throw into the catch below, as do non-numeric
                        // keys and repeated keys.
                        bool stringParam = part[idx + 1] == '#';

                        var paramName = part.Substring(0, idx); // x
                        var paramVal = part.Substring(stringParam ? idx + 2 : idx + 1, part.Length - (stringParam ? idx + 2 : idx + 1)); // c

                        var paramNameInt = Int32.Parse(paramName);
                        Params.Add(paramNameInt, paramVal);
                    }
                    catch (Exception)
                    {
					    // For a two-token line whose command starts with "Ev", an unparsable
					    // second token is kept whole as parameter 1.
					    if(eventArgsParts[0].StartsWith("Ev") && eventArgsParts.Length == 2)
					    {
						    Params[1] = part;
					    }
                    }
                    
                }
            }
			return Params;
		}

        /// <summary>
        /// Returns EventArgs.Empty when the code is unknown or its EventArgType lacks a
        /// Dictionary&lt;int, string&gt; constructor. An exception thrown inside that constructor
        /// comes out wrapped in TargetInvocationException.
        /// </summary>
        internal static EventArgs CreateCommandEventArgs(string responseCommand) 
        {

            var eventParams = GetParameters(responseCommand);
            if (eventParams != null)
            {
                var commandInfo = GetCommandInfo(eventParams[0]);
                if (commandInfo != null)
                {
                    var eventArgCtor = commandInfo.EventArgType.GetConstructor(new[] { typeof(Dictionary<int, string>) });
                    if (eventArgCtor != null)
                    {
                        return eventArgCtor.Invoke(new object[] { eventParams }) as EventArgs;
                    }
                }
            }

            return EventArgs.Empty;
        }

        /// <summary>
        /// Returns null for null input and whenever the built args are not DistoCommandEventArgs,
        /// including the EventArgs.Empty fallback.
        /// </summary>
        internal static DistoCommandEventArgs HandleDistoEvent(DistoResponseReceivedArgs distoEventArgs)
        {
            DistoCommandEventArgs eventArgs = null;
            if (distoEventArgs != null)
            {
                eventArgs = CreateCommandEventArgs(distoEventArgs.Response) as DistoCommandEventArgs;
            }

            return eventArgs;
        }
    }








}
