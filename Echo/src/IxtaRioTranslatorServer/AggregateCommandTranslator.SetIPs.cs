/*
 * Handles two kinds of transport message that change device IP settings: one device at a time, or
 * a batch. Each handler deserializes the JSON payload, applies the change, and replies through
 * _rabbitHandler against the same incoming message. A single request is checked and then sent to
 * either the static or the DHCP setter. A batch makes one requestor call per entry and passes the
 * resulting tasks to ProcessResponsesAsync.
 */
using System;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Echo.IxtaRio.Requestor;
using Echo.Messages.Aggregate.Requests;
using Echo.Messages.Aggregate.Responses;
using Echo.Messages.Enums;
using Echo.Messages.Requests;
using Echo.Messages.Responses;
using Echo.MessageProcessor;
using Echo.Utilities;
using NLog;

namespace Echo.IxtaRioTranslatorServer
{
	public partial class AggregateCommandTranslator
	{
		private async Task OnSetIcronIPRequestAsync(TransportMessage tm)
		{
			SetIcronIPRequest request;
			_rabbitHandler.Deserialize(tm.JSON, out request);

			var result = await SetIcronIP(request.IPRequest);
			// The response echoes the requested settings whether or not the set succeeded.
			var response = new SetIndividualIcronInfoResponse(Messages.Responses.Response.Statuses.SUCCESS, null, null);
			response.IcronInfo.DeviceID = request.IPRequest.Target;

			// Any type other than dhcp is reported as MANUAL.
			response.IcronInfo.NetworkMode = request.IPRequest.Type == IPAddressType.dhcp ? NetworkMode.DHCP : NetworkMode.MANUAL;
			response.IcronInfo.IP = request.IPRequest.Address;
			response.IcronInfo.Subnet = request.IPRequest.Mask;
			response.IcronInfo.Gateway = request.IPRequest.Gateway;

			// The response starts as SUCCESS; only a failed set changes it.
			if (result == false)
			{
				response.Status = Messages.Responses.Response.Statuses.ERROR;
				response.Error = new ResponseError(ResponseError.Errors.INTERNAL_ERROR, string.Empty);
			}

			await _rabbitHandler.SendResponseAsync(response, tm);
		}

		private async Task OnSetIPsRequestAsync(TransportMessage tm)
		{
			SetIPsRequest request = null;

			_rabbitHandler.Deserialize(tm.JSON, out request);

			// Starts as ERROR, and only a true result from the batch turns it into SUCCESS.
			var response = new Echo.Messages.Responses.Response(Messages.Responses.Response.Statuses.ERROR);

			var success = await SetIPsAsync(request);
			if (success)
			{
				response.Status = Messages.Responses.Response.Statuses.SUCCESS;
			}

			await _rabbitHandler.SendResponseAsync(response, tm);
		}

		private async Task<bool> SetIcronIP(SetIPRequest request)
		{
			// Every type other than manual, dhcp included, takes the DHCP path.
			if (request.Type == IPAddressType.manual)
			{
				// IPAddress.TryParse rejects a null or malformed address, mask or gateway, so a bad
				// static request fails before any device call.
				if (!IPAddress.TryParse(request.Address, out var address) || !IPAddress.TryParse(request.Mask, out var mask) || !IPAddress.TryParse(request.Gateway, out var gateway))
				{
					return false;
				}
				return await SetIcronStaticIPAsync(request.Target, address, mask, gateway);
			}
			else
			{
				return await SetIcronDHCPAsync(request.Target);
			}
		}

		private Task<bool> SetIPsAsync(SetIPsRequest requests)
		{
			// ToList forces the query, so SetIP is called for every entry before the tasks are
			// handed on.
			var tasks = (from r in requests.IPRequests select new SetIPRequest(r.TargetGroup, r.Target, r.Type, r.Address, r.Mask, r.Gateway) into req select singleCommandRequestor.SetIP(req)).ToList();
			return ProcessResponsesAsync(tasks);
		}
	}
}
