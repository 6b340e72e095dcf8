/*
 * Reports a GPIO change through a nested ResultObject that holds one device's GPIO result and a
 * list of device errors. The Result field hides the base member of that name, so only code holding
 * this type sees it.
 */
using System.Collections.Generic;
using Echo.Messages;
using Echo.Messages.Requests;

namespace Echo.Messages.Responses
{
    public class SetGPIOResponse : Response
    {
        public new ResultObject Result;

        /// <summary>
        /// Here the error parameter comes before the result, unlike in the other response
        /// constructors, so arguments must be passed in this order.
        /// </summary>
        public SetGPIOResponse(Statuses status, int? request_id, ResponseError error, ResultObject result)
            : base(status, request_id, error)
        {
            Result = result;
        }

        /// <summary>
        /// Fakes a SUCCESS reply that uses the request's Target as the device ID, with an empty
        /// error list and no request ID. A null request throws.
        /// </summary>
        public static SetGPIOResponse MockGPIOResponse(SetGPIORequest request)
        {

                ResultObject results = new ResultObject(new ResultObject.GPIOResultObject(request.Target), new List<DeviceError>());
                return new SetGPIOResponse(Statuses.SUCCESS, null, null, results);
        }

        public class ResultObject
        {
            public GPIOResultObject GPIO;
            public List<DeviceError> Error;

            public ResultObject(GPIOResultObject gpio, List<DeviceError> error)
            {
                GPIO = gpio;
                Error = error;
            }

            public class GPIOResultObject
            {
                public string DeviceID;
                public GPIOResultObject(string device_id)
                {
                    DeviceID = device_id;
                }
            }
        }
    }
}
