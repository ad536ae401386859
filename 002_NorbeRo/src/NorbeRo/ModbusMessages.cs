/*
 * Names the data types a Modbus register value can take and the possible outcomes of checking a
 * received Modbus message, from valid replies and requests to slave-ID, function-code, length, CRC
 * and exception errors.
 */
namespace NorbeRo
{
    public enum MODBUS_REGISTER_TYPE{
        single16bitSignedInteger,
        single16bitUnsignedInteger,
        float32,
        binaryCoil,
        multiRegisterSet,
        notSet
    }

    public enum MODBUS_RECEIVED_MESSAGE_RESULT {
        validHoldingRegisterReply,
        validWriteCoilReply,
        validRequestHoldingRegisters,
        validWriteSingleCoil,
        validWriteSingleRegister,
        slaveIDmisMatch,
        funcCodeDoesntExist,
        funcCodeNotSupported,
        funcCodeMisMatch,
        messageLengthError,
        CRCerror,
        exceptionResponse,
        miscError,
        notSet
    }
}
