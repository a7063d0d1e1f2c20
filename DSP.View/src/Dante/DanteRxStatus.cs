using System.Linq;
using SimpleMvvmToolkit;
using System.Windows.Controls;

using ColorPicker;
using System.Windows;
using DSP.Config;

namespace DSP.View.Dante
{
    /// <summary>
    /// Receive-channel subscription status codes. Values are explicit hex and non-contiguous, so
    /// codes read from a device must be cast as they are, never derived from declaration order.
    /// </summary>
    public enum DanteRxStatus
    {
        /// <summary>
        /// Zero is the default for an unassigned field of this type, so an unset status reads as
        /// NONE rather than as any real state.
        /// </summary>
        NONE = 0x0000,

        ///<summary><para>Not resolved; channel is unable to find a link partner using current subscription details.<br />Not resolved; channel is unable to find a valid TX channel at this part.</para></summary>
        UNRESOLVED = 0x0001,

        ///<summary><para>Resolved to a link partner, but that may not be sufficient to claim the channel is 'subscribed' &#8212; see notes on RC_HandleGetRxChannelInfo_rx().<br />Resolved and subscribed.</para></summary>
        RESOLVED = 0x0002,

        ///<summary><para>Channel is unable to resolve to another channel. Note that static naming allows this channel to receive a &quot;null&quot; channel.<br />Channel failed to resolve a suitable TX channel with an allowed configuration (see e.g. bundle mode, unicast/multicast restrictions).</para></summary>
        RESOLVE_FAIL = 0x0003,

        ///<summary><para>Channel was configured to subscribe to itself, but this is prohibited by policy.<br />Channel was configured to subscribe to itself, but this is prohibited by policy.</para></summary>
        SUBSCRIBE_SELF = 0x0004,

        ///<summary><para>Channel is resolved to a &quot;null&quot; channel.<br />Channel is configured to receive from a null subscription.</para></summary>
        RESOLVED_NONE = 0x0005,

        ///<summary>
        ///<para>Channel is idle or not subscribed to anything.<br />(Added in Dante API 3.2.0.1.)</para>
        ///</summary>
        IDLE = 0x0007,

        ///<summary>
        ///<para>Channel is currently working to complete a subscription or link.<br />(Added in Dante API 3.2.0.1.)</para>
        ///</summary>
        IN_PROGRESS = 0x0008,

        ///<summary><para>Configuration matches the dynamic variety of rx channel. i.e. Subscription to any static or fixed TX channel.<br />Configuration matches the dynamic variety of RX channel. i.e. Subscription to any static or fixed TX channel.</para></summary>
        DYNAMIC = 0x0009,

        ///<summary><para>Configuration matches the static variety of RX channel. i.e. Subscription to a static TX channel name<br />Configuration matches the static variety of RX channel. i.e. Subscription to a static TX channel name.</para></summary>
        STATIC = 0x000A,

        ///<summary><para>Configuration matches the manual variety of RX channel. i.e. Subscription to a specific IP and address without name discovery.<br />Configuration matches the manual variety of RX channel. i.e. Subscription to a specific IP and address without name discovery.</para></summary>
        MANUAL = 0x000E,

        ///<summary>
        ///<para>No connections found.</para>
        ///</summary>
        NO_CONNECTION = 0x000F,

        ///<summary>
        ///<para>Channel format does not match on the receive and transmit sides of the link.</para>
        ///</summary>
        CHANNEL_FORMAT = 0x0010,

        ///<summary>
        ///<para>Bundle format does not match on the receive and transmit sides of the link.</para>
        ///</summary>
        BUNDLE_FORMAT = 0x0011,

        ///<summary>
        ///<para>Rx channel activity was not reported.</para>
        ///</summary>
        NO_RX = 0x0012,

        ///<summary>
        ///<para>Rx channel could not be initialized.</para>
        ///</summary>
        RX_FAIL = 0x0013,

        ///<summary>
        ///<para>Tx channel activity was not reported.</para>
        ///</summary>
        NO_TX = 0x0014,

        ///<summary>
        ///<para>Tx channel could not be initialized.</para>
        ///</summary>
        TX_FAIL = 0x0015,

        ///<summary>
        ///<para>Subscription failed due to QoS on the receive device.</para>
        ///</summary>
        QOS_FAIL_RX = 0x0016,

        ///<summary>
        ///<para>Subscription failed due to QoS on the transmit device.</para>
        ///</summary>
        QOS_FAIL_TX = 0x0017,

        ///<summary>
        ///<para>Subscription failed because the multicast address responded by the transmitter is not in the 239.255.x.x range.</para>
        ///</summary>
        TX_REJECTED_ADDR = 0x0018,

        /// <summary>
        /// The numbering runs without gaps from 0x0010 to 0x0027 and again from 0x0040 to 0x0046. A
        /// new code must take an unused value, since two names sharing a value would make them
        /// indistinguishable when cast back.
        /// </summary>
        INVALID_MSG = 0x0019,

        /// <summary>
        /// The failure codes in this range carry no summaries in these files. Their names are their
        /// only description, so any text shown for them has to come from elsewhere.
        /// </summary>
        CHANNEL_LATENCY = 0x001A,

        ///<summary>
        ///<para>Subscription failed because transmit and receive devices are not in the same clock domain.</para>
        ///</summary>
        CLOCK_DOMAIN = 0x001B,

        /// <summary>
        /// Other unsupported cases are split out by direction further down, as
        /// RX_UNSUPPORTED_SUB_MODE and TX_UNSUPPORTED_SUB_MODE.
        /// </summary>
        UNSUPPORTED = 0x001C,

        /// <summary>
        /// Paired with TX_LINK_DOWN, giving one code for each side of the link, the same as NO_RX
        /// and NO_TX and as RX_FAIL and TX_FAIL.
        /// </summary>
        RX_LINK_DOWN = 0x001D,

        /// <summary>
        /// The value 0x0006 is skipped, and so are 0x000B to 0x000D. Casting one of those numbers
        /// yields a value with no name, and Enum.IsDefined returns false for it.
        /// </summary>
        TX_LINK_DOWN = 0x001E,

        ///<summary>
        ///<para>Subscribed to channel that has a dynamic protocol.</para>
        ///</summary>
        DYNAMIC_PROTOCOL = 0x001F,

        ///<summary>
        ///<para>Subscribed to an invalid channel.</para>
        ///</summary>
        INVALID_CHANNEL = 0x0020,

        ///<summary>
        ///<para>Transmit channel tx command scheduling failure. (Device is overloaded)</para>
        ///</summary>
        TX_SCHEDULER_FAILURE = 0x0021,

        ///<summary>
        ///<para>Channel subscription prevented by local resource responsible for controlling self subscription.</para>
        ///</summary>
        SUBSCRIBE_SELF_POLICY = 0x0022,

        ///<summary>
        ///<para>Transmit channel is not ready to receive commands.</para>
        ///</summary>
        TX_NOT_READY = 0x0023,

        ///<summary>
        ///<para>Receive channel is not ready to receive commands.</para>
        ///</summary>
        RX_NOT_READY = 0x0024,

        ///<summary>
        ///<para>Attempted subscription rejected, no more subscriptions are available. (Max number of subscriptions reached)</para>
        ///</summary>
        TX_FANOUT_LIMIT_REACHED = 0x0025,

        ///<summary>
        ///<para>Transmit channel is encrypted and the decryption resource is not available.</para>
        ///</summary>
        TX_CHANNEL_ENCRYPTED = 0x0026,

        ///<summary>
        ///<para>An unexpected event occurred while waiting for a transmit response.</para>
        ///</summary>
        TX_RESPONSE_UNEXPECTED = 0x0027,

        ///<summary>
        ///<para>Channel template mismatch: device mismatch.</para>
        ///<para>Attach partner device names</para>
        ///</summary>
        TEMPLATE_MISMATCH_DEVICE = 0x0040,

        ///<summary>
        ///<para>Channel template mismatch: audio format mismatch.</para>
        ///<para>Attach channel formats</para>
        ///</summary>
        TEMPLATE_MISMATCH_FORMAT = 0x0041,

        ///<summary>
        ///<para>Channel template mismatch: missing channel.</para>
        ///</summary>
        TEMPLATE_MISSING_CHANNEL = 0x0042,

        ///<summary>
        ///<para>Channel template mismatch: device config mismatch.</para>
        ///<para>Attach device config groups</para>
        ///</summary>
        TEMPLATE_MISMATCH_CONFIG = 0x0043,

        ///<summary>
        ///<para>Channel template mismatch: no more links available.</para>
        ///</summary>
        TEMPLATE_FULL = 0x0044,

        /// <summary>
        /// The template mismatch codes start at 0x0040, the access control codes at 0x0060 and the
        /// HDCP code at 0x0070. A new code belongs in the block of its group.
        /// </summary>
        RX_UNSUPPORTED_SUB_MODE = 0x0045,

        ///<summary>
        ///<para>Transmit subscription rejected.</para>
        ///</summary>
        TX_UNSUPPORTED_SUB_MODE = 0x0046,

        ///<summary>
        ///<para>Transmit subscription rejected due to access control policy.</para>
        ///</summary>
        TX_ACCESS_CONTROL_DENIED = 0x0060,

        ///<summary>
        ///<para>Transmit subscription is awaiting access control policy.</para>
        ///</summary>
        TX_ACCESS_CONTROL_PENDING = 0x0061,

        ///<summary>
        ///<para>Transmit subscription failed due to HDCP negotiation error.</para>
        ///</summary>
        HDCP_NEGOTIATION_ERROR = 0x0070,

        ///<summary>
        ///<para>Rx channel is having system related problems. It is expected to recover automatically.</para>
        ///</summary>
        SYSTEM_FAIL = 0x00FF
    }
}
